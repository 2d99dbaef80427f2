/*
 * Shares plain text through the system share chooser, launched from the current activity.
 */
using Android.App;
using Android.Content;
using GallaVik.DependancyService;
using System;

namespace GallaVik.Droid.Depandencies
{
    public class ShareContent : IShareContent
    {
        public void ShareString(string content)
        {
            // Any exception, including one from a null current activity, is swallowed and nothing
            // is shown.
            try
            {
                var sendIntent = new Android.Content.Intent();
                sendIntent.SetAction(Intent.ActionSend);
                sendIntent.SetType(Android.Content.ClipDescription.MimeTypeTextPlain);
                sendIntent.PutExtra(Intent.ExtraText, content);

                (Microsoft.Maui.ApplicationModel.Platform.CurrentActivity as Activity).StartActivity(Intent.CreateChooser(sendIntent, "Share to your friends"));

            }
            catch (Exception e)
            {
            }
        }
    }
}
