/*
 * A location entry with an id, a name, a description and an active flag.
 */
namespace GallaVik.ResponseModel;

public class LocationsRequestModel
{
    public int Id { get; set; }

    public string Location { get; set; }

    public string Description { get; set; }

    public bool IsActive { get; set; }

}
