/*
 * RSVP request bodies. RsvpRequestModel carries a full guest entry with activity, resident, user
 * and contact fields, and ResidentRsvpRequestModel marks whether a resident attends an activity.
 */
namespace GallaVik.ResponseModel
{
    public class RsvpRequestModel
    {
        /// <summary>
        /// rsvpId and Id are separate ints, and nothing here links them. ActivityDate is kept as a
        /// string.
        /// </summary>
        public int rsvpId { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public string ActivityDate { get; set; }
        public int ActivityId { get; set; }
        public int NumberOfPersons { get; set; }
        public int ResidentId { get; set; }
        public int UserId { get; set; }
        public string PhoneNumber { get; set; }
        public string Comments { get; set; }
        public string Comment { get; set; }
    }

    public class ResidentRsvpRequestModel
    {
        public ResidentRsvpRequestModel()
        {
            // NumberOfPersons starts at 1, so a request that never sets it sends a count of one.
            NumberOfPersons = 1;
        }
        public int ActivityId { get; set; }
        public int ResidentId { get; set; }
        public string ActivityDate { get; set; }
        public int NumberOfPersons { get; set; }
        public int UserId { get; set; }
        public bool IsAttendingActivity { get; set; }
    }
}
