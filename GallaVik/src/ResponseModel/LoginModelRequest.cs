/*
 * A name, an image and two notification toggles sent in a request.
 */
namespace GallaVik.ResponseModel
{
    public class LoginModelRequest
    {
        public LoginModelRequest()
        {
            // Both flags start false, matching the bool default, so both notification options are
            // off unless they are set.
            ShowNotification = false;
            ShowResidentMessageNotification = false;
        }
        public string Name { get; set; }
        public string Image { get; set; }
        public bool ShowNotification { get; set; }
        public bool ShowResidentMessageNotification { get; set; }
    }
}
