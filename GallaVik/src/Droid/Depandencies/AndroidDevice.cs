using GallaVik.DependancyService;

namespace GallaVik.Droid.Depandencies
{
    class AndroidDevice : IDevice
    {
        /// <summary>
        /// Identifier is the device serial from Build.Serial before Android 8, and the system ANDROID_ID from Android 8 on; not an app-generated id.
        /// </summary>
        public string GetIdentifier() => Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.O
            ? Android.OS.Build.Serial
            : Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
    }
}
