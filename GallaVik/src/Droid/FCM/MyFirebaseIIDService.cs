/*
 * Registers a non-exported Android service that receives Firebase instance-ID events through
 * OnTokenRefresh.
 */
#region Using Directives
using Android.App;
using Android.Util;
using Firebase.Iid;
#endregion

namespace GallaVik.Droid.FCM
{
    /// <summary>
    /// Exported = false keeps other apps from starting the service, and the intent filter lets the
    /// Firebase library deliver token events to it.
    /// </summary>
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        #region Constants Declaration
        const string TAG = "MyFirebaseIIDService";
        #endregion

        public override void OnTokenRefresh()
        {
        }

        void SendRegistrationToServer(string token)
        {

        }
    }
}
