/*
 * Ends the app outright: finishes the current activity and all activities below it in its task,
 * then kills the process immediately.
 */
using Android.Views;
using Microsoft.Maui.Platform;
using GallaVik.DependancyService;
using System;

namespace GallaVik.Droid.Depandencies
{
    public class CloseApplication : ICloseApplication
    {
        public void closeApplication()
        {
            var activity = Microsoft.Maui.ApplicationModel.Platform.AppContext.GetActivity();
            activity.FinishAffinity();
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}
