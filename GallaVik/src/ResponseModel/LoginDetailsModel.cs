/*
 * Details returned by a login: token, user, resident, division and facility ids, the role as both
 * an id and a name, and the user's permissions.
 */
namespace GallaVik.ResponseModel;

public class LoginDetailsModel
{
    public int RoleId { get; set; }

    public string TokenId { get; set; }

    public int UserId { get; set; }

    public int ResidentId { get; set; }

    public int DivisionId { get; set; }

    public string DivisionName { get; set; }

    public int FacilityId { get; set; }

    public string UserRole { get; set; }

    public UserPermission UserPermission { get; set; }

}
