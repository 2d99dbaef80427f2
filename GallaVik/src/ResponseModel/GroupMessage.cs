/*
 * One message in a group conversation: text, date and time as strings plus a full timestamp,
 * sender id, name and profile path, attachments, owner type and a header date format.
 */
namespace GallaVik.ResponseModel;

public class GroupMessage
{
    public int Id { get; set; }

    public string Message { get; set; }

    public string MessageDate { get; set; }

    public string MessageTime { get; set; }

    public int FromResidentId { get; set; }

    public string SenderName { get; set; }

    public string ProfilePath { get; set; }

    public List<AttachmentsModel> Attachments { get; set; }
    public string OwnerType { get; set; }
    public string HeaderDateFormat { get; set; }
    public DateTime MessageTimeStamp { get; set; }
}
