/*
 * Check-in reply: whether it updated, plus a message and an error message.
 */
namespace GallaVik.ResponseModel
{
    public class PostCheckinResponseModel
    {
        public bool IsUpdated { get; set; }
        public string Message { get; set; }
        public string ErrorMessage { get; set; }
    }
}
