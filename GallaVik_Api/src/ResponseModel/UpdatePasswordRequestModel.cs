namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Update Password Request Model
  /// </summary>
    public class UpdatePasswordRequestModel
    {
        /// <summary>
        /// get/set the UserId
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        ///get/set the Old Password
        /// </summary>
        public string OldPassword { get; set; }
        /// <summary>
        /// get/set the New Password
        /// </summary>
        public string NewPassword { get; set; }
        /// <summary>
        /// get/set the Confirm Password
        /// </summary>
        public string ConfirmPassword { get; set; }
    }
}
