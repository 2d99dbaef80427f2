namespace GallaVik.ResponseModel
{
    /// <summary>
    /// Password change: the old password, plus the new one entered twice.
    /// </summary>
    public class UpdatePasswordRequestModel
    {
        public int UserId { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }

    /// <summary>
    /// Reply to a password change: a message only. IsFailed marks a call that got no 2xx reply.
    /// </summary>
    public class UpdatePasswordResponseModel
    {
        public string Message { get; set; }
        public bool IsFailed { get; set; }
    }

}
