namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Update Password Response Model
  /// </summary>
    public class UpdatePasswordResponseModel
    {
        /// <summary>
        ///get/set the Message
        /// </summary>
        public string Message { get; set; }
    }
}
