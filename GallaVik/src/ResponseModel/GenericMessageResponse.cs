/*
 * Response carrying a message text and an updated flag.
 */
namespace GallaVik.ResponseModel;

public class GenericMessageResponse
{
    public string Message { get; set; }

    public bool IsUpdated { get; set; }

}
