/*
 * Data returned by a login: user and role identity, a token, one permission record, the divisions
 * and residents mapped to the user, and flags that switch features on or force a password change.
 */
using System.Collections.Generic;

namespace GallaVik.ResponseModel
{
    public class LoginModel
    {
        public LoginModel()
        {
            // MappedItems starts empty, so it can be enumerated without a null check.
            // ErrorMessages gets no such start and stays null until it is set.
            MappedItems = new List<MappedItem>();
        }

        public int UserId { get; set; }
        public string Name { get; set; }
        public string TokenId { get; set; }
        public string Status { get; set; }
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public int FacilityId { get; set; }

        public UserPermission UserPermission { get; set; }
        public List<MappedItem> MappedItems { get; set; }
        public List<ErrorMessage> ErrorMessages { get; set; }
        public bool ShowRsvpFlag { get; set; }
        public bool ShowMaintenenceFlag { get; set; }
        public bool IsMessageMenuSelected { get; set; }
        public bool IsForcePasswordUpdate { get; set; }
    }

    public class UserPermission
    {
        public int Id { get; set; }
        public int ModuleId { get; set; }
        public bool CanAdd { get; set; }
        public bool CanRead { get; set; }
        public bool CanDelete { get; set; }
        public bool CanUpdate { get; set; }
        public int UserId { get; set; }
        public object UserName { get; set; }
    }

    /// <summary>
    /// Each mapped item pairs a division with a resident and carries per-resident flags for the
    /// chat views and an expiration warning.
    /// </summary>
    public class MappedItem
    {
        public int DivisionId { get; set; }

        public string DivisionName { get; set; }
        public string Name { get; set; }

        public int ResidentId { get; set; }
        public string ResidentName { get; set; }
        public bool ShowFamilyChat { get; set; }
        public bool ShowResidentChat { get; set; }
        public bool ShowExpirationWarning { get; set; }
    }

}
