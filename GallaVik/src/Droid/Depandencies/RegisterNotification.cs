/*
 * Turns push notifications on or off in preferences, registers the Firebase messaging token with
 * the server, and clears the launcher badge.
 */
using Android.Gms.Tasks;
using Java.Lang;
using ME.Leolin.Shortcutbadger;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using System;

namespace GallaVik.Droid.Depandencies
{
    public class RegisterNotification : Java.Lang.Object, IRegisterNotification
    {
        public async void Register()
        {
            try
            {
                // The preference is set before the token is fetched, so it stays on even if the
                // later steps fail; their exceptions are swallowed.
                GallaVikPreferences.SetNotificationPreference(true);
                await Plugin.Firebase.CloudMessaging.CrossFirebaseCloudMessaging.Current.CheckIfValidAsync();
                string token = await Plugin.Firebase.CloudMessaging.CrossFirebaseCloudMessaging.Current.GetTokenAsync();

                SendRegistrationToServer(token);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Only clears the preference; nothing is sent to the server.
        /// </summary>
        public void DeRegister()
        {
            GallaVikPreferences.SetNotificationPreference(false);
        }

        public void ResetBadge()
        {
            ShortcutBadger.RemoveCount(Microsoft.Maui.ApplicationModel.Platform.AppContext);

        }

        async void SendRegistrationToServer(string token)
        {
            // The server is called only when the token differs from the stored one or the base URL
            // differs from the old one.
            if (GallaVikPreferences.GetDeviceToken() != token || GallaVikPreferences.GetBaseUrl() != GallaVikPreferences.GetOldBaseUrl())
            {
                var oldToken =GallaVikPreferences.GetDeviceToken();
                // The token is stored before the request, so a later call with the same token and
                // unchanged URLs skips the request whatever its result was. The old token is sent
                // along with the new one.
                GallaVikPreferences.SetDeviceTokend(token);

                var isSuccess = false;
                var urlToken = GallaVikPreferences.GetBaseUrl() + Domain.ApiToken;
                var loginDetails = GallaVikPreferences.GetLoginDetails();
                var headerModel = GenricHeaderSetting.SetHeader();

                try
                {
                    isSuccess = await ApiHandler.RestApi.Instance.GetAsyncData_GetApi<bool>(
                    new ApiHandler.Get_API_Url().SaveMobileAppToken(urlToken, loginDetails.UserId,"ANDROID", token,true, oldToken),
                    true,
                    headerModel,
                    isSuccess);
                }
                catch (System.Exception)
                {
                }
            }

        }


    }
}
