using GallaVik.DependancyService;

namespace GallaVik.Droid.Depandencies
{
    class AndroidDevice : IDevice
    {
        /// <summary>
        /// Identifier is the device serial from Build.Serial, not an app-generated id.
        /// </summary>
        public string GetIdentifier() => Android.OS.Build.Serial;
    }
}
