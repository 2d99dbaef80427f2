/*
 * Android activity that receives the browser redirect ending a MAUI WebAuthenticator sign-in and
 * hands it to the MAUI base callback activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Authentication;

namespace GallaVik.Droid
{
    /// <summary>
    /// NoHistory drops the activity from the back stack once it finishes. The filter matches
    /// browsable VIEW intents whose URI uses the app's own scheme.
    /// </summary>
    [Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop, Exported = true)]
    [IntentFilter(
        new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
        DataScheme = "com.pelroro.gallavik")]
    public class WebAuthenticationCallbackActivity : WebAuthenticatorCallbackActivity
    {
        protected override void OnResume()
        {
            base.OnResume();

            // Runs after the base call, so MAUI's platform layer learns that the app has resumed.
            Platform.OnResume();
        }
    }
}
