namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Update User Profile Model
  /// </summary>
  public class UpdateUserProfileModel
    {
        /// <summary>
        /// get/set the Message
        /// </summary>
        public string Message { get; set; }
    }
}
