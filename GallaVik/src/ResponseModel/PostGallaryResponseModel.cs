/*
 * Gallery upload reply: a status and a message.
 */
namespace GallaVik.ResponseModel
{
    public class PostGallaryResponseModel
    {
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
