/*
 * Response reporting whether a maintenance item was removed.
 */
namespace GallaVik.ResponseModel;

public class DeleteMaintainenceResponseModel
{
    public bool IsRemoved { get; set; }

}
