/*
 * Body for posting a two-way message: sender and recipient user ids, selected residents, text, an
 * attachment with its extension or a list of files, and the role and module it belongs to.
 */
namespace GallaVik.ResponseModel;

public class DirectoryPostTwoWayMessageModel
{
    public int UserId { get; set; }

    public int ToUserId { get; set; }

    public int[] SelectedResidents { get; set; }

    public int ResidentId { get; set; }

    public string MessageContent { get; set; }

    public string Attachement { get; set; }

    public string FileExtension { get; set; }

    public int RoleId { get; set; }

    public int ModuleId { get; set; }
    public string ModuleKey { get; set; }
    public List<FileInput> Files { get; set; }

}
