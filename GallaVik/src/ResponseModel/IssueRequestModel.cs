/*
 * An issue entry with an id, the issue text, a description and an active flag.
 */
namespace GallaVik.ResponseModel;

public class IssueRequestModel
{
    public int Id { get; set; }

    public string Issue { get; set; }

    public string Description { get; set; }

    public bool IsActive { get; set; }

}
