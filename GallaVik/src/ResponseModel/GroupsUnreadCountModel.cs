/*
 * Response carrying the unread message count for groups.
 */
namespace GallaVik.ResponseModel;

public class GroupsUnreadCountModel
{
    public int UnreadCount { get; set; }

}
