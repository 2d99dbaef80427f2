/*
 * Credentials and a device ID sent to sign a user in.
 */
namespace GallaVik.ResponseModel
{
    public class LoginRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string DeviceId { get; set; }
    }
}
