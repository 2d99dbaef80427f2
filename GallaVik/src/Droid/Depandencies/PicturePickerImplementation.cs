/*
 * Lets the user pick images, videos, PDFs or audio through the system content chooser and hands
 * back the chosen data as streams. Each call starts the picker from MainActivity and returns the
 * Task of a TaskCompletionSource stored on MainActivity, so the task completes only when that
 * source is given a result.
 */
using Android.Content;
using Android.Webkit;
using GallaVik.DependancyService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Uri = Android.Net.Uri;

namespace GallaVik.Droid.Depandencies
{

    public  class PicturePickerImplementation : IPicturePicker
    {
        public Task<List<Stream>> GetMultipleImageStreamAsync()
        {
           return GetMultipleImageStream("image/*", "Select Picture");

        }

        public Task<Stream> GetImageStreamAsync()
        {
           return GetMediaStream("image/*", "Select Picture");
        }

        public Task<Stream> GetImageVedioStreamAsync()
        {

            return GetMediaStream("video/*,image/*", "Select Picture");
        }

        public  Task<Stream> GetVideoStreamAsync()
        {

            return GetMediaStream("video/*", "Select Video");
        }

        public Task<Stream> GetFileStreamAsync()
        {
            return GetMediaStream("application/pdf", "Select File");

        }

        public Task<Stream> GetAudioStreamAsync()
        {
            return GetMediaStream("audio/*", "Select Media");
        }

        public  Task<Stream> GetMediaStream(string intentType, string title)
        {
            var intent = new Intent();
            if (intentType.Contains(','))
            {
                intent.SetType("*/*");
                intent.PutExtra(Intent.ExtraMimeTypes, intentType.Split(','));
            }
            else
            {
                intent.SetType(intentType);
            }
            intent.SetAction(Intent.ActionGetContent);

            // If the current activity is not MainActivity, main is null and the next call throws.
            var main = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity as MainActivity;
            main.StartActivityForResult(
                Intent.CreateChooser(intent, title),
                MainActivity.PickImageId);

            // A new source replaces any previous one, so an earlier pending task can no longer be
            // reached through MainActivity.
            main.PickImageTaskCompletionSource = new TaskCompletionSource<Stream>();
            return main.PickImageTaskCompletionSource.Task;
        }

        public Task<List<Stream>> GetMultipleImageStream(string intentType, string title)
        {
            var intent = new Intent();
            intent.SetType(intentType);

            // Lets the picker return several items, using a separate request code and completion
            // source.
            intent.PutExtra(Intent.ExtraAllowMultiple, true);

            intent.SetAction(Intent.ActionGetContent);

            var main = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity as MainActivity;
            main.StartActivityForResult(
                Intent.CreateChooser(intent, title),
                MainActivity.PickMultipleImageId);

            main.PickMultipleImageTaskCompletionSource = new TaskCompletionSource<List<Stream>>();
            return main.PickMultipleImageTaskCompletionSource.Task;
        }
    }

}
