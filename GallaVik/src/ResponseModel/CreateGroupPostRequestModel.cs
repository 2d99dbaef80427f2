/*
 * Request body for creating a group: an id, a name and the resident ids to include.
 */
namespace GallaVik.ResponseModel;

public class CreateGroupPostRequestModel
{
    public int Id { get; set; }

    public string Name { get; set; }

    public List<int> Residents;

}
