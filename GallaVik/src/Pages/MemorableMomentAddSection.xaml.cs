/*
 * Lets the user pick or capture photos, a video or audio, and posts them with a title as a
 * memorable moment. Each picker handler replaces _mediainBase64List with base64-encoded FileInput
 * entries and shows a generated name in ImageName. Image and video handlers clear the model's
 * Extension and record a shared extension through FileExtension; audio handlers set Extension on
 * the model directly. PostGallary then works out the final Extension per platform and posts the
 * serialized _postGallaryModel through RestApi. Audio recording runs through a VoiceRecorder popup
 * and an "AudioRecorded" message, whose handler reads and clears App.AudioFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Mopups.Services;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.GenricMethod;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MemorableMomentAddSection : ContentPage
{
    /// <summary>
    /// The current selection as base64 entries. It stays null until something is picked, and each
    /// picker builds a new list rather than appending, so only the latest choice is posted.
    /// </summary>
    private List<FileInput> _mediainBase64List;
    /// <summary>
    /// Gallery endpoint, built once from the stored base URL plus the PostGallary path.
    /// </summary>
    private string _baseUrl;
    private LoginDetailsModel _loginDetails;
    private LoginModel _objLoginModel = new LoginModel();
    /// <summary>
    /// Serves as the page's BindingContext and as the request body. Pickers clear or set its
    /// Extension, and PostGallary fills the rest just before sending.
    /// </summary>
    private PostGallaryModel _postGallaryModel = new PostGallaryModel();

    public MemorableMomentAddSection()
    {
        _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.PostGallary;
        _loginDetails = GallaVikPreferences.GetLoginDetails();
        InitializeComponent();
        Title = App.MMTitle;
        BindingContext = _postGallaryModel;
        // Sunrise family or admin users see the hint section and get Sunrise blue styling. The
        // early return keeps the SmileBlue button and plain blue border below from overwriting it.
        HintSection.IsVisible = Constant.IsSunriseFamilyOrAdmin;
        if (Constant.IsSunriseFamilyOrAdmin)
        {
            Upadte.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
            txtFrame.BorderColor = Color.FromArgb(Constant.SunriseBlue);
            chooseControl.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
            chooseControl.TextColor = Colors.White;
            return;
        }
        Upadte.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
        txtFrame.BorderColor = Colors.Blue;
    }

    /// <summary>
    /// On Android the sheet offers separate video and audio-file choosers. Other platforms get a
    /// combined image/video chooser and no audio-file option.
    /// </summary>
    private void SelectPicker(object sender, EventArgs args)
    {
        if (Utility.IsAndroid())
        {
            UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                .SetTitle(AppResource.ChooseMediaType)
                .Add(AppResource.Image, () => SelectImage(), null)
                .Add(AppResource.ChooseVideo, () => SelectVedio(), null)
                .Add(AppResource.CaptureVideo, () => Capture_Video(), null)
                .Add(AppResource.ChooseAudio, () => Select_Audio(), null)
                .Add(AppResource.RecordAudio, () => Record_Audio(), null)
                .Add(AppResource.Camera, () => CameraButton_Clicked(), null));
            return;
        }
        UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
            .SetTitle(AppResource.ChooseMediaType)
            .Add(AppResource.Image, () => SelectImage(), null)
            .Add(AppResource.ChooseVideo, () => SelectImage_Vedio(), null)
            .Add(AppResource.CaptureVideo, () => Capture_Video(), null)
            .Add(AppResource.RecordAudio, () => Record_Audio(), null)
            .Add(AppResource.Camera, () => CameraButton_Clicked(), null));
    }

    private async void Capture_Video()
    {
        try
        {
            // If the permission helper reports false, a toast asks for storage access and nothing
            // is captured.
            if (!await Utility.CheckCameraAndStoragePermissionOnlyForAndroid())
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.AllowStorageWarning);
                return;
            }
            IMedia media = CrossMedia.Current;
            // The capture is saved under a fixed name, "test.mp4", in the GallaVik folder, at
            // medium quality with 50% compression and no metadata.
            var options = new StoreVideoOptions
            {
                Directory = "GallaVik",
                Name = "test.mp4",
                SaveMetaData = false,
                CompressionQuality = 50,
                Quality = VideoQuality.Medium
            };
            MediaFile video = await media.TakeVideoAsync(options, default);
            // A null result means the user left the camera without recording.
            if (video == null)
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelCamera);
                return;
            }
            _mediainBase64List = new List<FileInput>();
            // Any exception in this method is caught and dropped without a message, so a failed
            // conversion leaves no toast.
            _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(video.GetStream()), Extension = ".mp4" });
            // Clearing the model's Extension lets PostGallary take ".mp4" from FileExtension on
            // Android.
            FileExtension.SetFileExtension(".mp4");
            _postGallaryModel.Extension = null;
            // ImageName only shows the user a generated name with a random 6-character part;
            // PostGallary doesn't read it.
            ImageName.Text = "Vid" + Utility.RandomString(6) + ".mp4";
            DependencyService.Get<IToast>().ShowToast(AppResource.VideoSelected);
        }
        catch (Exception)
        {
        }
    }

    private async void CameraButton_Clicked()
    {
        try
        {
            if (!await Utility.CheckCameraAndStoragePermissionOnlyForAndroid())
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.AllowStorageWarning);
                return;
            }
            var options = new StoreCameraMediaOptions
            {
                Directory = "GallaVik",
                Name = "test.jpg",
                SaveMetaData = false,
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 70
            };
            if (Utility.IsIOS())
            {
                // On iOS the user is not offered a crop step after the shot.
                options.AllowCropping = false;
            }
            MediaFile photo = await CrossMedia.Current.TakePhotoAsync(options, default);
            if (photo == null)
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                return;
            }
            // Android reads the raw photo stream. Elsewhere the stream has the image rotated for
            // external storage, so the posted pixels carry the orientation.
            Stream photoStream = Utility.IsAndroid() ? photo.GetStream() : photo.GetStreamWithImageRotatedForExternalStorage();
            _mediainBase64List = new List<FileInput>();
            _postGallaryModel.Extension = null;
            // The capture is named test.jpg, but the entry is labelled ".png" both here and in
            // FileExtension.
            FileExtension.SetFileExtension(".png");
            _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(photoStream), Extension = ".png" });
            // With ".png" set just above, the image name branch is the one expected here.
            if (FileExtension.GetExtension() != ".mp4")
            {
                ImageName.Text = "Img" + Utility.RandomString(6) + ".png";
            }
            else
            {
                ImageName.Text = "Vid" + Utility.RandomString(6) + ".mp4";
            }
            DependencyService.Get<IToast>().ShowToast(AppResource.ImageSelected);
        }
        catch (Exception)
        {
        }
    }

    public async void SelectImage()
    {
        try
        {
            if (Utility.IsIOS())
            {
                // The navigation bar is turned black while the iOS picker is open and set back to
                // white on return, on both the picked and cancelled paths.
                DependencyService.Get<INavigationBarColorChanger>().changeColor("black");
                List<SyroNex.MediaPlugin.MediaFile> pickedPhotos = await SyroNex.MediaPlugin.Media.Current.PickPhotosAsync(null, null, default);
                // On iOS the SyroNex picker is used and every chosen photo is added, so one post
                // can carry several images.
                if (pickedPhotos.Any())
                {
                    // The list and Extension are reset only when photos were chosen, so cancelling
                    // keeps the earlier selection.
                    _mediainBase64List = new List<FileInput>();
                    _postGallaryModel.Extension = null;
                    FileExtension.SetFileExtension(".png");
                    foreach (SyroNex.MediaPlugin.MediaFile photo in pickedPhotos)
                    {
                        _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(photo.GetStream()), Extension = ".png" });
                    }
                    ImageName.Text = "Img" + Utility.RandomString(6) + ".png";
                    DependencyService.Get<IToast>().ShowToast(_mediainBase64List.Count.ToString() + " " + AppResource.FilesSelected);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                }
                DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
                return;
            }

            // Off iOS, CrossMedia's multi-picker returns photos at medium size and 70 compression
            // quality.
            var pickOptions = new PickMediaOptions
            {
                SaveMetaData = false,
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 70
            };
            List<MediaFile> photos = await CrossMedia.Current.PickPhotosAsync(pickOptions, null, default);
            // An empty result counts as a cancel, and the earlier selection is kept.
            if (!photos.Any())
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                return;
            }
            _mediainBase64List = new List<FileInput>();
            _postGallaryModel.Extension = null;
            FileExtension.SetFileExtension(".png");
            foreach (MediaFile photo in photos)
            {
                _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(photo.GetStream()), Extension = ".png" });
            }
            ImageName.Text = "Img" + Utility.RandomString(6) + ".png";
            DependencyService.Get<IToast>().ShowToast(_mediainBase64List.Count.ToString() + " " + AppResource.FilesSelected);
        }
        catch (Exception)
        {
        }
    }

    public async void SelectImage_Vedio()
    {
        try
        {
            if (Utility.IsIOS())
            {
                DependencyService.Get<INavigationBarColorChanger>().changeColor("black");
            }
            // One picker service returns either an image or a video stream.
            Stream mediaStream = await DependencyService.Get<IPicturePicker>().GetImageVedioStreamAsync();
            if (mediaStream != null)
            {
                // The extension is read from FileExtension after the picker returns, not set here,
                // and it decides both the entry's Extension and the "Img"/"Vid" label. For
                // example, ".mp4" gives a name like "VidAB12CD.mp4".
                string extension = FileExtension.GetExtension();
                _mediainBase64List = new List<FileInput>();
                _postGallaryModel.Extension = null;
                _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(mediaStream), Extension = extension });
                if (extension != ".mp4")
                {
                    ImageName.Text = "Img" + Utility.RandomString(6) + ".png";
                }
                else
                {
                    ImageName.Text = "Vid" + Utility.RandomString(6) + ".mp4";
                }
                DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
            }
            if (Utility.IsIOS())
            {
                DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
            }
        }
        catch (Exception)
        {
        }
    }

    public async void SelectVedio()
    {
        // This await sits outside the try, so an exception from the picker call is not caught by
        // this method's catch.
        Stream videoStream = await DependencyService.Get<IPicturePicker>().GetVideoStreamAsync();
        try
        {
            if (videoStream == null)
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                return;
            }
            _mediainBase64List = new List<FileInput>();
            _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(videoStream), Extension = ".mp4" });
            FileExtension.SetFileExtension(".mp4");
            _postGallaryModel.Extension = null;
            ImageName.Text = "Vid" + Utility.RandomString(6) + ".mp4";
            DependencyService.Get<IToast>().ShowToast(AppResource.VideoSelected);
        }
        catch (Exception)
        {
        }
    }

    public async void Select_Audio()
    {
        // The stream is awaited before the try, as in SelectVedio.
        Stream audioStream = await DependencyService.Get<IPicturePicker>().GetAudioStreamAsync();
        try
        {
            if (audioStream == null)
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCanceledMedia);
                return;
            }
            _mediainBase64List = new List<FileInput>();
            _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(audioStream), Extension = ".mp3" });
            DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
            // Setting ".mp3" on the model makes PostGallary on Android keep it instead of using
            // FileExtension. ImageName is not updated for a chosen audio file.
            _postGallaryModel.Extension = ".mp3";
        }
        catch (Exception)
        {
        }
    }

    public async void Record_Audio()
    {
        // The flag is reset before the recorder opens, so BindAudioFile only sees a permission
        // problem raised by this recording.
        App.PermissionIssue = false;
        // BindAudioFile runs when the app sends "AudioRecorded". This subscription is made on each
        // call and removed inside BindAudioFile.
        MessagingCenter.Subscribe<App>((App)Application.Current, "AudioRecorded", sender => BindAudioFile());
        await MopupService.Instance.PushAsync(new VoiceRecorder(), true);
    }

    public void BindAudioFile()
    {
        // On a permission problem the subscription is removed and the user is told to allow the
        // microphone.
        if (App.PermissionIssue)
        {
            MessagingCenter.Unsubscribe<App>((App)Application.Current, "AudioRecorded");
            DisplayAlert(AppResource.Alert, AppResource.MicrophonePermissionWarning, AppResource.OK);
            return;
        }
        // Without a recorded file, the method returns and stays subscribed, so a later
        // "AudioRecorded" message can still bind a recording.
        if (App.AudioFile == null)
        {
            return;
        }
        Stream audioStream = App.AudioFile;
        // App.AudioFile is cleared after it is taken, so the same recording is not bound twice.
        App.AudioFile = null;
        try
        {
            if (audioStream != null)
            {
                _mediainBase64List = new List<FileInput>();
                // iOS recordings are labelled ".wav" and others ".amr". PostGallary keeps both
                // values for their platforms.
                _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(audioStream), Extension = Utility.IsIOS() ? ".wav" : ".amr" });
                DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
                if (Utility.IsIOS())
                {
                    _postGallaryModel.Extension = ".wav";
                    ImageName.Text = "Aud" + Utility.RandomString(6) + ".wav";
                }
                else
                {
                    _postGallaryModel.Extension = ".amr";
                    ImageName.Text = "Aud" + Utility.RandomString(6) + ".amr";
                }
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCanceledMedia);
            }
            // The subscription is dropped once a recording has been handled.
            MessagingCenter.Unsubscribe<App>((App)Application.Current, "AudioRecorded");
        }
        catch (Exception)
        {
        }
    }

    public async void PostGallary(object sender, EventArgs args)
    {
        _postGallaryModel.UserId = _loginDetails.UserId;
        // Admins post for the resident chosen in the admin menu; other users post for their own
        // resident.
        _postGallaryModel.ResidentId = GallaVikPreferences.GetIsAdmin() ? AdminMemorableMomentsMenu.SelectedResidentId : _loginDetails.ResidentId;
        // If nothing was picked on this page, Files keeps whatever value the model already had.
        if (_mediainBase64List != null)
        {
            _postGallaryModel.Files = _mediainBase64List;
        }
        _postGallaryModel.Title = FileTitle.Text;
        // The title is checked before the file list, so an empty title is reported first.
        if (string.IsNullOrEmpty(_postGallaryModel.Title))
        {
            _ = DisplayAlert(AppResource.Alert, AppResource.NullTitleWarning, AppResource.OK);
            return;
        }
        if (!_postGallaryModel.Files.Any())
        {
            _ = DisplayAlert(AppResource.Alert, AppResource.SelectMediaType, AppResource.OK);
            return;
        }

        if (Utility.IsAndroid())
        {
            // On Android, ".amr" (any case) and ".mp3" are kept. Anything else is replaced by
            // FileExtension's value, and a null result falls back to ".png". For example, after a
            // photo, Extension null plus GetExtension ".png" gives ".png".
            if (_postGallaryModel.Extension == null || _postGallaryModel.Extension.ToLower() != ".amr")
            {
                if (_postGallaryModel.Extension != ".mp3")
                {
                    _postGallaryModel.Extension = FileExtension.GetExtension();
                }
                if (_postGallaryModel.Extension == null)
                {
                    _postGallaryModel.Extension = ".png";
                }
            }
        }
        else if (_postGallaryModel.Extension != null && _postGallaryModel.Extension.ToLower() != ".wav")
        {
            _postGallaryModel.Extension = FileExtension.GetExtension();
        }

        HeaderModel objHeaderModel = GenricHeaderSetting.SetHeader();
        // Yielding lets the UI thread run before the loading overlay is shown and the request
        // starts.
        await Task.Yield();
        UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
        var response = new GenericWrapper<GenericMessageResponse>();
        // The empty wrapper is passed in and the call's result replaces it. The body is the whole
        // model, including the base64 files.
        response = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<GenericMessageResponse>>(
            new Get_API_Url().PostGallary(_baseUrl),
            true,
            objHeaderModel,
            JsonConvert.SerializeObject(_postGallaryModel),
            response);
        // The overlay is hidden before any result handling, so alerts appear over a clear page.
        UserDialogs.Instance.HideHud();

        // Success needs both the Success status code and no Errors. The name field is cleared and
        // the user is taken to the tabbed moments page.
        if (response.StatusCode == GenericCodes.Success && response.Errors == null)
        {
            ImageName.Text = "";
            DependencyService.Get<IToast>().ShowToast(AppResource.UploadSuccessfully);
            Utility.PageNavigator(new MemorableMomentTabbed(""));
        }
        else if (!string.IsNullOrEmpty(response.DisplayMessage))
        {
            await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
        }
        else
        {
            await DisplayAlert(AppResource.Alert, AppResource.UnableToUpload, GenericCodes.OkText);
        }
    }
}
