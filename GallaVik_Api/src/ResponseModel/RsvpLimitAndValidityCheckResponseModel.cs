namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// RSVP Limit And Validity Check Response Model
  /// </summary>
  public  class RsvpLimitAndValidityCheckResponseModel
    {
        /// <summary>
        /// get/set the isValid value
        /// </summary>
        public bool IsValid { get; set; }
        /// <summary>
        /// get/set the Message value
        /// </summary>
        public string Message { get; set; }
    }
}
