/*
 * Logout reply holding a message and a status string.
 */
namespace GallaVik.ResponseModel
{
    public class LogOutModel
    {
        public string Message { get; set; }
        public string Status { get; set; }
    }
}
