/*
 * Reads this app's package info. GetDeviceVersion and GetVersionNumber both return the version
 * name, and GetBuildNumber returns the version code as text.
 */
using Android.Provider;
using GallaVik.DependancyService;
using System;
using static Android.Provider.DocumentsContract;

namespace GallaVik.Droid.Depandencies
{
    public class GetVersion : IGetVersion
    {
        public string GetDeviceVersion()
        {
            var context = Microsoft.Maui.ApplicationModel.Platform.AppContext;
            // Flags of 0 request the basic package info, which includes both version fields.
            var info = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            var version = info.VersionName;
            var code = info.VersionCode;
            return version;
        }
        public string GetVersionNumber()
        {
            using var info = Microsoft.Maui.ApplicationModel.Platform.AppContext.PackageManager.GetPackageInfo(Microsoft.Maui.ApplicationModel.Platform.AppContext.PackageName, 0);
            return info.VersionName;
        }

        public string GetBuildNumber()
        {
            using var info = Microsoft.Maui.ApplicationModel.Platform.AppContext.PackageManager.GetPackageInfo(Microsoft.Maui.ApplicationModel.Platform.AppContext.PackageName, 0);
            // The version code is an integer, so for example 42 comes back as "42".
            var buildVersion = info.VersionCode;
            return buildVersion.ToString();
        }
    }
}
