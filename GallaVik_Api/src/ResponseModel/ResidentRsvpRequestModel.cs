namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// RSVP Request Model
  /// </summary>
    public class ResidentRsvpRequestModel
    {
        /// <summary>
        /// Set Initial Values
        /// </summary>
        public ResidentRsvpRequestModel()
        {
            // A new request counts one person. ActivityId, ResidentId and UserId start at 0, and
            // ActivityDate starts null, so callers must set them.
            NumberOfPersons = 1;
        }
        /// <summary>
        /// get/set the Activity Id
        /// </summary>
        public int ActivityId { get; set; }
        /// <summary>
        /// get/set the Resident Id
        /// </summary>
        public int ResidentId { get; set; }
        /// <summary>
        ///get/set the Activity Date
        /// </summary>
        public string ActivityDate { get; set; }
        /// <summary>
        ///get/set the number Of Persons
        /// </summary>
        public int NumberOfPersons { get; set; }
        /// <summary>
        /// get/set the User Id
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        ///get/set the IsAttending Activity
        /// </summary>
        public bool IsAttendingActivity { get; set; }
    }

}
