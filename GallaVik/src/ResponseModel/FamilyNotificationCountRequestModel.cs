/*
 * Request for notification counts, scoped by division, role, user, facility and a list of resident
 * ids.
 */
namespace GallaVik.ResponseModel;

public class FamilyNotificationCountRequestModel
{
    public int DivisionId { get; set; }

    public int RoleId { get; set; }

    public int UserId { get; set; }

    public int FacilityId { get; set; }

    public List<int> Residents { get; set; }

}
