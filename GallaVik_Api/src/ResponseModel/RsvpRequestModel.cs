namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// RSVP Request Model
  /// </summary>
    public class RsvpRequestModel
    {
        /// <summary>
        /// get/set the RSVP Id
        /// </summary>
        public int rsvpId { get; set; }
        /// <summary>
        ///get/set the Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// get/set the name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        ///  get/set the activity Date
        /// </summary>
        public string ActivityDate { get; set; }
        /// <summary>
        /// get/set the Activity Id
        /// </summary>
        public int ActivityId { get; set; }
        /// <summary>
        /// get/set the number Of Persons
        /// </summary>
        public int NumberOfPersons { get; set; }
        /// <summary>
        /// get/set the Resident Id
        /// </summary>
        public int ResidentId { get; set; }
        /// <summary>
        /// get/set the User Id
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// get/set the phone Number
        /// </summary>
        public string PhoneNumber { get; set; }
        /// <summary>
        /// get/set the comments
        /// </summary>
        public string Comments { get; set; }
        /// <summary>
        ///get/set the Comment
        /// </summary>
        public string Comment { get; set; }
    }
}
