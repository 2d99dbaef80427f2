/*
 * Response reporting whether a message was removed and whether the request was valid.
 */
namespace GallaVik.ResponseModel;

public class DeleteMessageResponse
{
    public bool IsRemoved { get; set; }

    public bool IsValid { get; set; }

}
