/*
 * Body for posting a group message: text, group id, sending resident and attached files.
 */
namespace GallaVik.ResponseModel;

public class GroupMessagePostModel
{
    public int Id { get; set; }

    public string Message { get; set; }

    public int GroupId { get; set; }

    public int FromResidentId { get; set; }

    public List<FileInput> Files { get; set; }

}
