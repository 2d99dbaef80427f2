/*
 * Shows a message as a long-duration Android toast using the application context.
 */
using Android.Widget;
using GallaVik.DependancyService;

namespace GallaVik.Droid.IToastImplementation
{
    public class AndriodToast : IToast
    {
        public void ShowToast(string message)
        {
            var toast = Toast.MakeText(Microsoft.Maui.ApplicationModel.Platform.AppContext, message, ToastLength.Long);
            toast.Show();
        }
    }
}
