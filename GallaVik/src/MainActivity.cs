/*
 * Hosts the Android entry point of the MAUI app and turns gallery picks into streams. OnCreate
 * passes the launch intent to Firebase messaging, sets up the notification channel, hands itself
 * to the fingerprint plugin and stores the screen size and download folder on App.
 * OnActivityResult matches the request code to a single or multi pick and completes the
 * TaskCompletionSource the caller set beforehand, with a stream, a list of streams, or null on
 * cancel or error. MainApplication registers the Android implementations of the app's service
 * interfaces with DependencyService, then builds the MauiApp.
 */
using Android.App;
using Android.Database;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using System.Collections.Generic;
using Plugin.Firebase.CloudMessaging;
using Android.Provider;
using Android.Media;
using System;
using Android.Graphics;
using System.IO;
using Android.Net;
using AndroidX.Core.App;
using Java.IO;
using Android.Runtime;
using Android.Content.Res;
using Plugin.Fingerprint;
using GallaVik.GenricMethod;
using GallaVik.Helpers;
using GallaVik.DependancyService;
using Microsoft.Maui.Controls;

namespace GallaVik;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.Portrait)]
public class MainActivity : MauiAppCompatActivity
{
    /// <summary>
    /// Request code that OnActivityResult uses to spot a single pick; whoever starts the picker
    /// must pass this same value.
    /// </summary>
    public static readonly int PickImageId = 1000;
    /// <summary>
    /// Request code that OnActivityResult uses to spot a multi pick.
    /// </summary>
    public static readonly int PickMultipleImageId = 2000;

    /// <summary>
    /// Must hold a pending source when a single-pick result arrives. OnActivityResult completes it
    /// with the opened stream, or with null when the pick is cancelled or fails.
    /// </summary>
    public TaskCompletionSource<Stream> PickImageTaskCompletionSource { set; get; }
    /// <summary>
    /// Must hold a pending source when a multi-pick result arrives. OnActivityResult completes it
    /// with one stream per item, or with null when the pick is cancelled or fails.
    /// </summary>
    public TaskCompletionSource<List<Stream>> PickMultipleImageTaskCompletionSource { set; get; }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // The launch intent is handled here, and later intents come through OnNewIntent, so the
        // notification check runs in both cases.
        HandleIntent(Intent);
        CreateNotificationChannelIfNeeded();
        // The plugin calls this resolver whenever it needs the current activity.
        CrossFingerprint.SetCurrentActivityResolver(() => this);
        // Stored in density-independent units. For example, 1080 pixels at density 2.625 gives
        // 411, and the cast drops the fraction. The single-item EXIF path later scales bitmaps to
        // these values.
        App.ScreenWidth = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);
        App.ScreenHeight = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
        //To download Document and video files
        App.FilePath = Android.OS.Environment.ExternalStorageDirectory.Path + "/" + Android.OS.Environment.DirectoryDownloads + "/";

    }


    protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
    {
        base.OnActivityResult(requestCode, resultCode, intent);
        // An exception in either branch lands in the catch below, which completes the matching
        // source with null so the awaiting caller still gets a result.
        try
        {
            if (requestCode == PickImageId)
            {
                if ((resultCode == Result.Ok) && (intent != null))
                {
                    Android.Net.Uri uri = intent.Data;
                    Stream stream = ContentResolver.OpenInputStream(uri);
                    // GetPathToImage returns null when the provider has no file path.
                    // GetExtension(null) is null, so such a pick is recorded as .pdf.
                    string fileExt = System.IO.Path.GetExtension(GetPathToImage(intent.Data));
                    if (fileExt == null) fileExt = ".pdf";
                    FileExtension.SetFileExtension(fileExt);
                    PickImageTaskCompletionSource.SetResult(stream);
                }
                else
                {
                    PickImageTaskCompletionSource.SetResult(null);
                }
            }
            if (requestCode == PickMultipleImageId)
            {
                if ((resultCode == Result.Ok) && (intent != null))
                {
                    List<Stream> streams = new List<Stream>();
                    // App.str is emptied at each multi-pick result. Afterwards it collects only
                    // the in-memory copies made below, not streams opened straight from the
                    // provider.
                    App.str.Clear();
                    // ClipData carries the items when several are chosen. Otherwise the single
                    // choice arrives in intent.Data and is handled in the else branch.
                    if (intent.ClipData != null)
                    {
                        for (int i = 0; i <= intent.ClipData.ItemCount - 1; i++)
                        {
                            Android.Net.Uri uri = intent.ClipData.GetItemAt(i).Uri;
                            // Two streams are opened on the same URI because one is consumed by
                            // the temp-file copy and can't be rewound. The second is still unread
                            // when it is decoded or copied.
                            Stream stream = ContentResolver.OpenInputStream(uri);
                            Stream stream1 = ContentResolver.OpenInputStream(uri);
                            var path = GetPathToImage(uri);
                            // With a file path the item is passed on as opened. Without one, its
                            // bytes are copied out and checked for EXIF rotation.
                            if (!string.IsNullOrEmpty(path))
                            {
                                string fileExt = System.IO.Path.GetExtension(path);
                                if (fileExt == null) fileExt = ".pdf";
                                FileExtension.SetFileExtension(fileExt);
                                streams.Add(stream);
                            }
                            else
                            {
                                try
                                {
                                    // The bytes are written to temp.png under App.FilePath so that
                                    // ExifInterface can read the orientation from a file path.
                                    // FileMode.Create overwrites the copy left by the previous
                                    // item.
                                    using (System.IO.FileStream output = new System.IO.FileStream(System.IO.Path.Combine(App.FilePath, "temp.png"),
                                     System.IO.FileMode.Create, System.IO.FileAccess.Write))
                                        stream.CopyTo(output);

                                    ExifInterface exif = new ExifInterface(Android.Net.Uri.FromFile(new Java.IO.File(App.FilePath, "temp.png")).Path);
                                    // Only orientation value 6 causes a 90-degree rotation. Any
                                    // other value, or a missing tag (null), takes the plain-copy
                                    // branch.
                                    if (exif.GetAttribute(ExifInterface.TagOrientation) == "6")
                                    {
                                        var matrix = new Android.Graphics.Matrix();
                                        matrix.PostRotate(90);

                                        // Decoded at full size and rotated, so the width and
                                        // height of the stored image are swapped.
                                        var temBitmap = Android.Graphics.BitmapFactory.DecodeStream(stream1);

                                        var resizedimage = Bitmap.CreateBitmap(temBitmap, 0, 0,
                                              temBitmap.Width,
                                              temBitmap.Height, matrix, true);
                                        var stream2 = new MemoryStream();
                                        // Android ignores the quality argument for PNG, so the 0
                                        // here does not lower the image quality.
                                        resizedimage.Compress(Bitmap.CompressFormat.Png, 0, stream2);
                                        // Rewound so that consumers read the PNG from its first
                                        // byte.
                                        stream2.Position = 0;

                                        App.str.Add(stream2);
                                        streams.Add(stream2);
                                    }
                                    else
                                    {
                                        // Copies stream1 in 16384-byte chunks until Read returns
                                        // 0. A 40000-byte image takes reads of 16384, 16384 and
                                        // 7232 bytes.
                                        byte[] buffer = new byte[16384];
                                        MemoryStream stream2 = new MemoryStream();
                                        int len;
                                        while ((len = stream1.Read(buffer, 0, buffer.Length)) > 0)
                                            stream2.Write(buffer, 0, len);
                                        stream2.Position = 0;
                                        App.str.Add(stream2);
                                        streams.Add(stream2);
                                    }
                                }
                                catch
                                {
                                    // If the temp file, the EXIF read or the decode throws, the
                                    // second provider stream is passed on instead.
                                    streams.Add(stream1);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A single item without ClipData goes through the same path test and EXIF
                        // check as above, with the two streams' roles swapped: stream1 fills the
                        // temp file and stream is decoded or returned.
                        Android.Net.Uri uri = intent.Data;
                        Stream stream = ContentResolver.OpenInputStream(uri);
                        Stream stream1 = ContentResolver.OpenInputStream(uri);
                        var path = GetPathToImage(intent.Data);
                        if (!string.IsNullOrEmpty(path))
                        {
                            string fileExt = System.IO.Path.GetExtension(path);
                            if (fileExt == null) fileExt = ".pdf";
                            FileExtension.SetFileExtension(fileExt);
                            streams.Add(stream1);
                        }
                        else
                        {
                            try
                            {
                                using (System.IO.FileStream output = new System.IO.FileStream(System.IO.Path.Combine(App.FilePath, "temp.png"),
                                 System.IO.FileMode.Create, System.IO.FileAccess.Write))
                                    stream1.CopyTo(output);

                                ExifInterface exif = new ExifInterface(Android.Net.Uri.FromFile(new Java.IO.File(App.FilePath, "temp.png")).Path);
                                if (exif.GetAttribute(ExifInterface.TagOrientation) == "6")
                                {
                                    var matrix = new Android.Graphics.Matrix();
                                    matrix.PostRotate(90);

                                    // Unlike the ClipData branch, the bitmap is first scaled to
                                    // App.ScreenWidth by App.ScreenHeight and then rotated. A 411
                                    // by 866 scale therefore comes out 866 wide and 411 tall.
                                    var temBitmap = Bitmap.CreateScaledBitmap(Android.Graphics.BitmapFactory.DecodeStream(stream), App.ScreenWidth, App.ScreenHeight, true);

                                    var resizedimage = Bitmap.CreateBitmap(temBitmap, 0, 0,
                                          temBitmap.Width,
                                          temBitmap.Height, matrix, true);
                                    var stream2 = new MemoryStream();
                                    resizedimage.Compress(Bitmap.CompressFormat.Png, 0, stream2);

                                    App.str.Add(stream2);
                                    streams.Add(stream2);
                                }
                                else
                                {
                                    // For any orientation other than 6, the untouched first stream
                                    // is returned and no in-memory copy is made.
                                    streams.Add(stream);
                                }
                            }
                            catch
                            {
                                streams.Add(stream);
                            }
                        }
                    }

                    // Every item that gets through the loop adds exactly one stream, so the list
                    // keeps pick order with one entry per item.
                    PickMultipleImageTaskCompletionSource.SetResult(streams);
                }
                else
                {
                    PickMultipleImageTaskCompletionSource.SetResult(null);
                }
            }
        }
        catch (Exception ex)
        {
            // TrySetResult does not throw if the source was already completed before the
            // exception, and ?. skips a source that was never assigned.
            if (requestCode == PickImageId)
                PickImageTaskCompletionSource?.TrySetResult(null);
            if (requestCode == PickMultipleImageId)
                PickMultipleImageTaskCompletionSource?.TrySetResult(null);
        }
    }

    /// <summary>
    /// Queries the content resolver for the MediaStore data column of the URI and returns that
    /// value from the first row. It returns null when the query yields no cursor or no rows. Below
    /// API 17 the URI's own path is used instead. A provider without that column makes
    /// GetColumnIndexOrThrow throw, and OnActivityResult's catch turns that into a null result.
    /// </summary>
    string GetPathToImage(Android.Net.Uri uri)
    {
        string path = null;
        if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBeanMr1)
        {
            string[] data = { MediaStore.MediaColumns.Data };
            using (ICursor cursor = ContentResolver.Query(uri, data, null, null, null))
            {
                if (cursor != null && cursor.MoveToFirst())
                {
                    var columnIndex = cursor.GetColumnIndexOrThrow(MediaStore.MediaColumns.Data);
                    path = cursor.GetString(columnIndex);
                }
            }
        }
        else
        {
            path = uri.Path;
        }
        return path;
    }

    protected override void OnNewIntent(Intent intent)
    {
        base.OnNewIntent(intent);
        HandleIntent(intent);
    }

    static void HandleIntent(Intent intent)
    {
        // Every intent goes to the Firebase messaging plugin, whether or not the flag test below
        // matches.
        FirebaseCloudMessagingImplementation.OnNewIntent(intent);
        // The flags must equal exactly this combination. An intent carrying any extra flag does
        // not set the notification status.
        if (intent.Flags == (ActivityFlags.NewTask | ActivityFlags.ClearTop | ActivityFlags.BroughtToFront))
        {
            GallaVikPreferences.SetFromNotificationStatus(true);
        }
    }


    void CreateNotificationChannelIfNeeded()
    {
        // Notification channels exist only from API 26. On older versions no channel is created
        // and ChannelId is not set here.
        if ((int)Build.VERSION.SdkInt >= 26)
            CreateNotificationChannel();
    }

    void CreateNotificationChannel()
    {
        // The id is built from PackageName. Creating a channel whose id already exists adds no
        // second channel, so running this on every OnCreate leaves one channel.
        string channelId = PackageName + ".general";
        var notificationManager = (NotificationManager)GetSystemService(NotificationService);

        var channel = new NotificationChannel(channelId, "General", NotificationImportance.Default);
        notificationManager.CreateNotificationChannel(channel);
        // Gives the Firebase plugin the same channel id that was just created.
        FirebaseCloudMessagingImplementation.ChannelId = channelId;
    }
}

[Application]
public class MainApplication : MauiApplication
{

    /// <summary>
    /// Registers the Android class for each app interface in the constructor, before CreateMauiApp
    /// builds the app, so later DependencyService lookups find them.
    /// </summary>
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
        DependencyService.Register<IToast, GallaVik.Droid.IToastImplementation.AndriodToast>();
        DependencyService.Register<IDevice, GallaVik.Droid.Depandencies.AndroidDevice>();
        DependencyService.Register<PhoneCallService, GallaVik.Droid.Depandencies.AndroidPhoneCallHelperService>();
        DependencyService.Register<IAudio, Droid.Depandencies.AudioService>();
        DependencyService.Register<IAuthenticationService, Droid.Depandencies.AuthenticationService>();
        DependencyService.Register<IBaseUrl, GallaVik.Droid.Depandencies.BaseUrl_Android>();
        DependencyService.Register<ICalendarService, Droid.Depandencies.CalendarService>();
        DependencyService.Register<ICloseApplication, Droid.Depandencies.CloseApplication>();
        DependencyService.Register<IDownloader, Droid.Depandencies.Downloader>();
        DependencyService.Register<IEventScheduler, Droid.Depandencies.EventScheduler>();
        DependencyService.Register<IFileReader, Droid.Depandencies.FileReader>();
        DependencyService.Register<IGetVersion, Droid.Depandencies.GetVersion>();
        DependencyService.Register<IPicturePicker, Droid.Depandencies.PicturePickerImplementation>();
        DependencyService.Register<IRegisterNotification, Droid.Depandencies.RegisterNotification>();
        DependencyService.Register<IShareContent, Droid.Depandencies.ShareContent>();
        DependencyService.Register<DependancyService.ITextToSpeech, Droid.Depandencies.TextToSpeech_Android>();
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}

/// <summary>
/// Exposes the generated Android resource constants under GallaVik.Resource.
/// </summary>
public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
{
}
