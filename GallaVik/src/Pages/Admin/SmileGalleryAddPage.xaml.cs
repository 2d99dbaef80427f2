/*
 * Admin page for adding a gallery entry. The user picks one or more photos or takes one with the
 * camera, and the images are turned into base64 FileInput entries. The constructor builds the post
 * endpoint, binds the page to a PostGallaryModel and colours the controls for the current theme.
 * SelectPicker opens an action sheet that leads to SelectImage or CameraButton_Clicked, and each
 * of these replaces _mediainBase64List and sets a generated name in ImageName. PostGallary copies
 * the selection, title and name into the model, checks them, posts the model as JSON and, on
 * success, navigates to AdminSmileGalleryTabbedPage.
 */
using CommunityToolkit.Maui.Views;
using GallaVik.ApiHandler;
using Mopups.Interfaces;
using Mopups.Pages;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using GallaVik.DependancyService;
using GallaVik.GenricMethod;
using GallaVik.ResponseModel;
using GallaVik.Helpers;
using GallaVik.Model;
using Microsoft.Maui.Controls;
using System.Linq;
using Controls.UserDialogs.Maui;
using Constant = GallaVik.Helpers.Constant;
using Settings = GallaVik.Helpers.Settings;
using System;
namespace GallaVik.Pages.Admin;
public partial class SmileGalleryAddPage : ContentPage
{
    LoginModel _objLoginModel = new LoginModel();
    PostGallaryModel _postGallaryModel = new PostGallaryModel();
    /// <summary>
    /// Holds the most recent selection. It stays null until a pick or capture returns images, and
    /// each later selection replaces it rather than adding to it.
    /// </summary>
    List<FileInput> _mediainBase64List;
    /// <summary>
    /// Built once from the stored base URL plus the admin gallery post path, so a base URL changed
    /// later is not picked up by an open page.
    /// </summary>
    string _baseUrl;
    private LoginDetailsModel _loginDetails;
    public SmileGalleryAddPage()
	{
        _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.PostGallaryByAdmin;
        _loginDetails = GallaVikPreferences.GetLoginDetails();
        InitializeComponent();
        Title = App.OurCommTitle;
        BindingContext = _postGallaryModel;
        // The Sunrise theme also restyles chooseControl; the other theme only sets the post button
        // and the frame border.
        if (Constant.IsSunriseFamilyOrAdmin)
        {
            Upadte.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
            chooseControl.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
            chooseControl.TextColor = Colors.White;
            _frame1.BorderColor = Color.FromArgb(Constant.SunriseBlue);
        }
        else
        {
            Upadte.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
            _frame1.BorderColor = Colors.Blue;
        }
    }
    void SelectPicker(System.Object sender, System.EventArgs args)
    {
        // Both branches show the same two-option sheet; Image calls SelectImage and Camera calls
        // CameraButton_Clicked.
        if (Utility.IsAndroid())
        {
            UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                .SetTitle(AppResource.ChooseMediaType)
               .Add(AppResource.Image, () => SelectImage())
               .Add(AppResource.Camera, () => CameraButton_Clicked()));
        }
        else
        {
            UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                .SetTitle(AppResource.ChooseMediaType)
               .Add(AppResource.Image, () => SelectImage())
               .Add(AppResource.Camera, () => CameraButton_Clicked()));
        }
    }
    async void CameraButton_Clicked()
    {
        try
        {
            // A photo is taken only when the permission check passes; otherwise only a storage
            // warning toast is shown.
            var hasCameraAndStoragePermission = await Utility.CheckCameraAndStoragePermissionOnlyForAndroid();
            if (hasCameraAndStoragePermission)
            {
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
                    options.AllowCropping = false;
                }

                var mediaFile = await CrossMedia.Current.TakePhotoAsync(options);

                if (mediaFile != null)
                {
                    // A capture replaces any earlier picks with this single entry, so posting
                    // afterwards sends only the captured photo.
                    _mediainBase64List = new List<FileInput>();
                    // Android encodes the raw stream, while other platforms encode the stream with
                    // rotation applied for external storage. The entry is labelled ".png" whatever
                    // the source format.
                    _mediainBase64List.Add(new FileInput
                    {
                        File = Utility.IsAndroid() ? Settings.Convertbase64(mediaFile.GetStream()) : Settings.Convertbase64(mediaFile.GetStreamWithImageRotatedForExternalStorage()),
                        Extension = ".png"
                    });
                    // The display name is "Img", six random characters and ".png". PostGallary
                    // later sends it as FileName.
                    ImageName.Text = "Img" + Utility.RandomString(6) + ".png";
                    DependencyService.Get<IToast>().ShowToast(AppResource.ImageSelected);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                }
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.AllowStorageWarning);
            }
        }
        catch (Exception ex)
        {
            var message = ex.Message;
        }
    }
    public async void SelectImage()
    {
        try
        {
            if (Utility.IsIOS())
            {
                // On iOS the navigation bar is set to black while the picker is open and set back
                // to white at the end of this branch, just before returning.
                DependencyService.Get<INavigationBarColorChanger>().changeColor("black");
                var resultArray = await SyroNex.MediaPlugin.Media.Current.PickPhotosAsync(null, null);
                // Each returned photo becomes one base64 entry. An empty result leaves the
                // previous selection in place and shows a cancel toast.
                if (resultArray.Any())
                {
                    _mediainBase64List = new List<FileInput>();
                    foreach (var result in resultArray)
                    {
                        _mediainBase64List.Add(new FileInput
                        {
                            File = Settings.Convertbase64(result.GetStream()),
                            Extension = ".png"
                        });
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
            else
            {
                // Other platforms use the CrossMedia multi-picker with medium size and quality 70.
                var resultList = await CrossMedia.Current.PickPhotosAsync(new PickMediaOptions
                {
                    SaveMetaData = false,
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 70
                });
                if (resultList.Any())
                {
                    _mediainBase64List = new List<FileInput>();
                    foreach (var result in resultList)
                    {
                        _mediainBase64List.Add(new FileInput
                        {
                            File = Settings.Convertbase64(result.GetStream()),
                            Extension = ".png"
                        });
                    }
                    ImageName.Text = "Img" + Utility.RandomString(6) + ".png";
                    DependencyService.Get<IToast>().ShowToast(_mediainBase64List.Count.ToString() + " " + AppResource.FilesSelected);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                }
            }
        }
        catch (Exception)
        {
            
        }
    }

    public async void PostGallary(System.Object sender, System.EventArgs args)
    {
        // The fields are read when the post button is pressed, so a title typed after choosing
        // images is still sent.
        _postGallaryModel.DivisionId = GallaVikPreferences.GetResidentOrDivisionId();
        // If nothing was ever selected, Files keeps the value the model started with, and the
        // check below tests that value.
        if (_mediainBase64List != null) { _postGallaryModel.Files = _mediainBase64List; }
        _postGallaryModel.Title = ent_Title.Text;
        _postGallaryModel.FileName = ImageName.Text;
        // Checks run in order: a missing title is reported first, then an empty file list. Nothing
        // is sent until both pass.
        if (string.IsNullOrEmpty(_postGallaryModel.Title))
        {
            await DisplayAlert(AppResource.Alert, AppResource.NullTitleWarning, AppResource.OK);
        }
        else if (!_postGallaryModel.Files.Any())
        {
            await DisplayAlert(AppResource.Alert, AppResource.SelectMediaType, AppResource.OK);
        }
        else
        {
            // The extension comes from FileExtension. On Android a null result falls back to
            // ".png".
            _postGallaryModel.Extension = FileExtension.GetExtension();
            if (Utility.IsAndroid() && _postGallaryModel.Extension == null)
            {
                _postGallaryModel.Extension = ".png";
            }
            var objHeaderModel = GenricHeaderSetting.SetHeader();
            // Yielding lets the rest of the handler run as a later continuation before the loading
            // mask is shown.
            await Task.Yield();
            UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
            var result = new GenericWrapper<GenericMessageResponse>();
            // The whole model, including every base64 file, is serialized into one JSON body. The
            // empty wrapper is passed in, and the returned wrapper replaces it.
            result = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<GenericMessageResponse>>(new Get_API_Url().PostGallary(_baseUrl), true, objHeaderModel, JsonConvert.SerializeObject(_postGallaryModel), result);
            // The loading mask is hidden before the result is checked, so it closes on both
            // success and failure.
            UserDialogs.Instance.HideHud();
            // Success needs both the success status code and a null Errors; any other outcome
            // shows the server's DisplayMessage in an alert.
            if (result.StatusCode == GenericCodes.Success && result.Errors == null)
            {
                // Only the displayed name is cleared before leaving the page; the model and the
                // selection list are left as they are.
                ImageName.Text = "";
                DependencyService.Get<IToast>().ShowToast(result.Result.Message);
                Utility.PageNavigator(new AdminSmileGalleryTabbedPage());
            }
            else
            {
                await DisplayAlert(AppResource.Alert, result.DisplayMessage, GenericCodes.OkText);
            }
        }
    }
}
