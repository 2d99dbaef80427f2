namespace GallaVik_Api.ResponseModel
{
 /// <summary>
 /// RSVP Model
 /// </summary>
    public class Rsvp
    {
        /// <summary>
        /// get/set the Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// get/set the Activity Id
        /// </summary>
        public int ActivityId { get; set; }
        /// <summary>
        /// get/set the Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        ///get/set the number Of Persons
        /// </summary>
        public int NumberOfPersons { get; set; }
        /// <summary>
        /// get/set the User Name
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// get/set the Phone Number
        /// </summary>
        public string PhoneNumber { get; set; }
        /// <summary>
        /// get/set the Comments
        /// </summary>
        public string Comments { get; set; }
        /// <summary>
        ///get/set the Comment
        /// </summary>
        public string Comment { get; set; }
    }
}
