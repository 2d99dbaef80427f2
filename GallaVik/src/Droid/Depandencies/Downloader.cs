/*
 * Opens a local file in another app by exposing it through a FileProvider content URI and offering
 * a chooser. It also maps file extensions to MIME types. OpenFile shows a toast on any failure
 * instead of throwing.
 */
using Android.App;
using Android.Net;
using AndroidX;
using AndroidX.Core.Content;
using AndroidX.Core.Content.PM;
using AndroidX.Core.Graphics;
using Java.IO;
using GallaVik.DependancyService;
using GallaVik.ViewModel;
using System;

namespace GallaVik.Droid.Depandencies
{
    public class Downloader : IDownloader
    {
        public void DownloadFile(string filePath)
        {
            
        }

        public void OpenFile(string filePath)
        {
            try
            {
                Activity context = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;
                Java.IO.File file = new Java.IO.File(filePath);
                // The authority must match a FileProvider declared for this package, and the file
                // must lie in one of its configured paths; otherwise this call throws and the
                // toast below is shown.
                Android.Net.Uri path = FileProvider.GetUriForFile(context, context.ApplicationContext.PackageName + ".fileprovider", file);
                Android.Content.Intent intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
                // The type is application/pdf whatever the file's extension.
                intent.SetDataAndType(path, "application/pdf");
                intent.SetFlags(Android.Content.ActivityFlags.NewTask);
                // Grants the receiving app read access to the content URI, which it could not open
                // otherwise.
                intent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
                Android.Content.Intent chooserintent = Android.Content.Intent.CreateChooser(intent, "Guide");
                context.StartActivity(chooserintent);
            }
            catch (Exception ex)
            {
                Android.Widget.Toast.MakeText(Microsoft.Maui.ApplicationModel.Platform.AppContext, "No Application Available to View this document", Android.Widget.ToastLength.Short).Show();
            }
        }

        public string GetMIMEType(string filePath)
        {
            string mimeType = "*/*";
            string extension;
            try
            {
                extension = System.IO.Path.GetExtension(filePath).ToLower();

                switch (extension)
                {
                    case ".txt":
                        mimeType = "text/plain";
                        break;
                    case ".doc":
                    case ".docx":
                        mimeType = "application/msword";
                        break;
                    case ".pdf":
                        mimeType = "application/pdf";
                        break;
                    case ".xls":
                    case ".xlsx":
                        mimeType = "application/vnd.ms-excel";
                        break;
                    case ".jpg":
                    case ".png":
                    case ".jpeg":
                        mimeType = "image/jpeg";
                        break;
                    default:
                        mimeType = "*/*";
                        break;
                }
                return mimeType;
            }
            catch (Exception ex)
            {
                return mimeType;
            }
        }
    }
}
