/*
 * Holds user records, splits them into admin and staff lists, and records a user's consent flags.
 */
using System.Collections.Generic;

namespace GallaVik_Api.ResponseModel
{
    public class Users
    {
        public int Id { get; set; }    
        public string Name { get; set; }
        public string Email { get; set; }
        public bool IsResidentUserExists { get; set; }
    }
    public class StaffUserResponse
    {
        public List<Users> AdminUsers { get; set; }
        public List<Users> StaffUsers { get; set; }
    }

    public class UserConsent
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// This flag and DataPrivacyFlag are nullable, so null is a third state apart from true and
        /// false.
        /// </summary>
        public bool? TermsOfServiceFlag { get; set; }
        public bool? DataPrivacyFlag { get; set; }
    }
}
