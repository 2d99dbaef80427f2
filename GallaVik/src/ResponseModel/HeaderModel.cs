/*
 * Holds an authentication token, a device id, a user id and a language.
 */
namespace GallaVik.ResponseModel;

public class HeaderModel
{
    public string AuthenticationToken { get; set; }

    public string DeviceId { get; set; }

    public int UserId { get; set; }

    public string Language { get; set; }

}
