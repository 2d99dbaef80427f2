/*
 * Builds the header model for requests from the stored login token and user id, the device id and
 * the default language. A stored language of "fr" maps to "fr-FR", and any other value maps to
 * "en-US".
 */
using GallaVik.ResponseModel;

namespace GallaVik.Helpers
{
    public static class GenricHeaderSetting
    {
        public static HeaderModel SetHeader()
        {
            LoginDetailsModel logindetails = GallaVikPreferences.GetLoginDetails();
            return new HeaderModel
            {
                AuthenticationToken = logindetails.TokenId,
                UserId = logindetails.UserId,
                DeviceId = GallaVikPreferences.GetDeviceId(),
                Language = (GallaVikPreferences.GetDefaultLanguage() == "fr") ? "fr-FR" : "en-US",
            };
        }
    }
}
