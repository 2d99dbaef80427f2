/*
 * Reply to a message post: a message and a status string.
 */
namespace GallaVik.ResponseModel
{
    public class MessageResponseModel
    {
        public string Message { get; set; }
        public string Status { get; set; }
    }
}
