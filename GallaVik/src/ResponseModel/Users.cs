/*
 * A user summary, and a staff reply that splits users into admin and staff lists.
 */
using System.Collections.Generic;

namespace GallaVik.ResponseModel
{
    public class Users
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// IsResidentUserExists starts false. The two lists in StaffUserResponse are not
        /// initialized.
        /// </summary>
        public bool IsResidentUserExists { get; set; } = false;
    }
    public class StaffUserResponse
    {
        public List<Users> AdminUsers { get; set; }
        public List<Users> StaffUsers { get; set; }
    }
}
