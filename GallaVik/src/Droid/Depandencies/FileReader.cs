/*
 * Reads bundled files in two ways. GetStream returns an asset's whole text, and ReadDocument
 * copies a packaged file into app data and offers it to other apps through a FileProvider URI and
 * a chooser. ReadDocument depends on CopyFileToAppDataDirectory for the path it shares.
 */
using Android.App;
using Android.Net;
using Android.Widget;
using AndroidX;
using AndroidX.Core.Content;
using AndroidX.Core.Content.PM;
using AndroidX.Core.Graphics;
using Java.IO;
using GallaVik.DependancyService;
using GallaVik.ViewModel;
using System;
using System.IO;
using System.Threading.Tasks;

namespace GallaVik.Droid.Depandencies
{
    public class FileReader : IFileReader
    {
        public string GetStream(string fileName)
        {
            // Assets.Open throws when the asset is missing, and the exception reaches the caller.
            var reader = new StreamReader(Android.App.Application.Context.Assets.Open(fileName));
            var fileContents = reader.ReadToEnd();
            return fileContents;
        }
        /// <summary>
        /// This method is async void, so callers cannot await it or see its errors. Every
        /// exception, from the copy through the launch, ends in the toast.
        /// </summary>
        public async void ReadDocument(string fileName)
        {
            try
            {
                string pdfPath = await CopyFileToAppDataDirectory(fileName);
                Activity context = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;
                Java.IO.File file = new Java.IO.File(pdfPath);
                Android.Net.Uri path = FileProvider.GetUriForFile(context, context.ApplicationContext.PackageName + ".fileprovider", file);
                Android.Content.Intent intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
                // The check is case-sensitive: "guide.pdf" opens as a PDF, while "guide.PDF" or
                // any other name is sent as application/msword.
                if (fileName.EndsWith(".pdf"))
                {
                    intent.SetDataAndType(path, "application/pdf");

                }
                else
                {
                    intent.SetDataAndType(path, "application/msword");
                }
                intent.SetFlags(Android.Content.ActivityFlags.NewTask);
                intent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
                Android.Content.Intent chooserintent = Android.Content.Intent.CreateChooser(intent, "Guide");
                context.StartActivity(chooserintent);
            }
            catch (Exception ex)
            {
                Android.Widget.Toast.MakeText(Microsoft.Maui.ApplicationModel.Platform.AppContext, "No Application Available to View this document", Android.Widget.ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Copies a file packaged with the app into AppDataDirectory under the same name and
        /// returns the new path. File.Create overwrites an existing copy, and a name with
        /// subfolders needs those folders to exist already.
        /// </summary>
        public async Task<string> CopyFileToAppDataDirectory(string filename)
        {
            //fetch the stream.
            using (Stream inputStream = await Microsoft.Maui.Storage.FileSystem.Current.OpenAppPackageFileAsync(filename))
            {
                //create a file to where assets will be copied , see naming file path.
                //open nativefile output stream.
                var fullPath = System.IO.Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, filename);
                using (Stream outputStream = System.IO.File.Create(fullPath))
                {
                    //perform copy.
                    await inputStream.CopyToAsync(outputStream);
                    return System.IO.Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, filename);
                }
            }
        }
    }
}
