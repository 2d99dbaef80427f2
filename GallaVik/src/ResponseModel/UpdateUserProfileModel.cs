/*
 * Profile update reply carrying only a message string.
 */
namespace GallaVik.ResponseModel
{
    public class UpdateUserProfileModel
    {
        public string Message { get; set; }
    }
}
