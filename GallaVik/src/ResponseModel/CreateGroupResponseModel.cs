/*
 * Response carrying the id of the group that was created.
 */
namespace GallaVik.ResponseModel;

public class CreateGroupResponseModel
{
    public int GroupId { get; set; }

}
