namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Resident RSVP Response Model
  /// </summary>
    public class ResidentRsvpResponseModel
    {
        /// <summary>
        ///get/set the isValid
        /// </summary>
        public bool IsValid { get; set; }
    }
}
