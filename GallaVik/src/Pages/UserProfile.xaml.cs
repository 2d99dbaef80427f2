/*
 * Shows and edits the signed-in user's profile. The constructor reads the stored base URL and
 * login details, starts the profile fetch in BindData, and tints labels, the update button and
 * four frames with one of two theme colours. BindData loads the profile, formats the mobile number
 * with hyphens and fills the preference picker. SelectImage keeps a gallery image as base64 for
 * the next save. UpdateProfile validates email and phone, strips the hyphens, sends the model with
 * the picker index and any new image, then puts the formatted number back for display.
 */
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls.Xaml;
using PanCardView;
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.GenricMethod;
using GallaVik.Helpers;
using GallaVik.ResponseModel;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ContentPage = Microsoft.Maui.Controls.ContentPage;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UserProfile : ContentPage
{
    /// <summary>
    /// Holds the profile endpoint URL at first; UpdateProfile overwrites it with the update
    /// endpoint.
    /// </summary>
    string _baseUrl;
    UserProfileModel _objUserProfileModel;
    /// <summary>
    /// Stays null until an image is picked, which makes UpdateProfile send the existing profile
    /// path instead of image data.
    /// </summary>
    string _imageinBase64 = null;
    LoginDetailsModel _loginDetails;
    /// <summary>
    /// UpdateProfile points this at the same object as _objUserProfileModel, so its edits also
    /// change the bound model.
    /// </summary>
    UserProfileModel _objUpdateUserProfileModel;
    public UserProfile()
    {
        try
        {
            Title = AppResource.Profile;
            _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.UserProfile;
            _loginDetails = GallaVikPreferences.GetLoginDetails();
            InitializeComponent();
            // BindData is not awaited and yields at once, so the rest of the constructor runs
            // before the profile arrives.
            BindData();
            // Subscribe to the TextChanged event
            MobileNumber.TextChanged += OnTextChanged;
            ImageName.Text = "";

            // At this point the model is normally still null; BindData sets BindingContext again
            // once the fetch succeeds.
            BindingContext = _objUserProfileModel; // set data in view

            // Both branches colour the same six labels, the button and four frames, and differ
            // only in the colour constant.
            if (Constant.IsSunriseFamilyOrAdmin)
            {
                lblUserName.TextColor = Color.FromArgb(Constant.SunriseBlue);
                lblEmail.TextColor = Color.FromArgb(Constant.SunriseBlue);
                txtPhone.TextColor = Color.FromArgb(Constant.SunriseBlue);
                lblPref.TextColor = Color.FromArgb(Constant.SunriseBlue);
                lblAbout.TextColor = Color.FromArgb(Constant.SunriseBlue);
                lblImg.TextColor = Color.FromArgb(Constant.SunriseBlue);

                Upadte.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);

                _frame1.BorderColor = Color.FromArgb(Constant.SunriseBlue);
                _frame2.BorderColor = Color.FromArgb(Constant.SunriseBlue);
                _frame3.BorderColor = Color.FromArgb(Constant.SunriseBlue);
                _frame4.BorderColor = Color.FromArgb(Constant.SunriseBlue);

            }
            else
            {
                lblUserName.TextColor = Color.FromArgb(Constant.SmileBlue);
                lblEmail.TextColor = Color.FromArgb(Constant.SmileBlue);
                txtPhone.TextColor = Color.FromArgb(Constant.SmileBlue);
                lblPref.TextColor = Color.FromArgb(Constant.SmileBlue);
                lblAbout.TextColor = Color.FromArgb(Constant.SmileBlue);
                lblImg.TextColor = Color.FromArgb(Constant.SmileBlue);

                Upadte.BackgroundColor = Color.FromArgb(Constant.SmileBlue);

                _frame1.BorderColor = Color.FromArgb(Constant.SmileBlue);
                _frame2.BorderColor = Color.FromArgb(Constant.SmileBlue);
                _frame3.BorderColor = Color.FromArgb(Constant.SmileBlue);
                _frame4.BorderColor = Color.FromArgb(Constant.SmileBlue);

            }
        }
        catch (Exception)
        {
            // Any exception during page setup, including from theming, ends up as this connection
            // message.
            DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
        }
    }
    protected override void OnAppearing()
    {
        // The navigation bar colour is changed only on iOS, each time the page appears.
        if (Utility.IsIOS())
        {
            DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
        }
      
    }
    private async void BindData()
    {
        HeaderModel header = GenricHeaderSetting.SetHeader();
        string FormattedMobile = null;
        try
        {
            await Task.Yield();
            UserDialogs.Instance.ShowLoading(AppResource.Loading);
            // The last argument is the update model field, which is still null here because only
            // UpdateProfile assigns it.
            _objUserProfileModel = await RestApi.Instance.GetAsyncData_GetApi<UserProfileModel>(new Get_API_Url().GetUserProfile(_baseUrl, _loginDetails.UserId), true, header, _objUpdateUserProfileModel);

            // Accepts either the literal "Success" or the localized success text.
            if (_objUserProfileModel.Status == "Success" || _objUserProfileModel.Status == AppResource.Success)
            {
                GallaVikPreferences.SetCDNUrl(_objUserProfileModel.BaseUrl);

                // The image path shown on the page is the attachment domain followed by the
                // server's relative profile path.
                _objUserProfileModel.AbsolutePathForImage = DomainUrl.Attachment() + _objUserProfileModel.ProfilePath;

                // Adds a hyphen before the characters at indexes 3 and 6, so "5551234567" becomes
                // "555-123-4567". Every character is kept, so longer or shorter numbers just get
                // hyphens at those two places.
                if (!string.IsNullOrEmpty(_objUserProfileModel.MobileNumber))
                {
                    for (int i = 0; i < _objUserProfileModel.MobileNumber.Length; i++)
                    {
                        if (i == 3)
                        {
                            FormattedMobile += "-";
                        }
                        if (i == 6)
                        {
                            FormattedMobile += "-";
                        }
                        FormattedMobile += _objUserProfileModel.MobileNumber[i];
                    }
                }
                // If the server sent no number, FormattedMobile is still null and the model's
                // number becomes null.
                _objUserProfileModel.MobileNumber = FormattedMobile;

                //Load Image

                ProfileImage.Source = _objUserProfileModel.AbsolutePathForImage;

                BindingContext = _objUserProfileModel;

                // Picker items follow the order of MessagePreferences, so a preference's position
                // is its index and EmailNotification is used directly as SelectedIndex.
                foreach (var element in _objUserProfileModel.MessagePreferences)
                {
                    PickerList.Items.Add(element.Value);
                }
                PickerList.SelectedIndex = _objUserProfileModel.EmailNotification;
                UserDialogs.Instance.HideHud();
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(_objUserProfileModel.Status);
                UserDialogs.Instance.HideHud();

            }
        }
        catch (Exception)
        {
            // On failure the loading indicator is hidden with no message, and the page keeps
            // whatever binding it already had.
            UserDialogs.Instance.HideHud();

        }
    }
    /// <summary>
    /// this image will select from local device gallery
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param> 
    public async void SelectImage(object sender, EventArgs args)
    {
        Image img = new Microsoft.Maui.Controls.Image();
        // A null stream means the user left the gallery without choosing an image.
        var imageSource = await DependencyService.Get<IPicturePicker>().GetImageStreamAsync();
        Stream picture = imageSource;        
        try
        {           
            if (picture != null)
                {
                    img.Source = ImageSource.FromStream(() => picture);

                    img.BackgroundColor = Colors.Gray;

                    var interim = img.Source;
                    img.Source = interim;
                    var hgt = img.Source;
                    // The displayed name is "Img", six random characters and ".png", e.g.
                    // "ImgK3Z9QA.png", whatever the picked file's real format.
                    ImageName.Text = "Img" + RandomString(6) + ".png";
                    // Reads the stream from its current position to the end and keeps the result
                    // for the next UpdateProfile call.
                    _imageinBase64 = Convertbase64(picture);

                DependencyService.Get<IToast>().ShowToast(AppResource.ImageSelected);
            }
                else
                {
                    ImageName.Text = "";
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                }
        }
        catch (Exception)
        {

            
        }
    }

    public async void UpdateProfile(object sender, EventArgs e)
    {
        try
        {
            // Keeps the hyphenated number so it can be shown again after the hyphens are stripped
            // for the request.
            string tempNumber = _objUserProfileModel.MobileNumber; //added for changed of mobile number using format
            // Regex.IsMatch throws on a null email, which is caught below and shown as the
            // connection message.
            bool isEmailValid = Regex.IsMatch(_objUserProfileModel.Email,
            @"^(?("")("".+?(?<!\\)""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$");
            bool isPhoneValid = true;
            if (!string.IsNullOrEmpty(_objUserProfileModel.MobileNumber))
            {
                // Requires three digits, a hyphen, three digits, a hyphen and four digits, with an
                // optional "1-" in front. The pattern is not anchored, so a match anywhere in the
                // text is enough. An empty number counts as valid.
                isPhoneValid = Regex.IsMatch(_objUserProfileModel.MobileNumber, @"(1-)?\p{N}{3}-\p{N}{3}-\p{N}{4}\b");
            }

            if (isEmailValid && isPhoneValid)
            {
                if (_objUserProfileModel.Email != null || _objUserProfileModel.Email != "")
                {
                    await Task.Yield();
                    UserDialogs.Instance.ShowLoading(AppResource.Loading);

                    // Add api

                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.UpdateUser;

                    // This copies the reference, not the object, so the edits below also change
                    // the model that the page shows.
                    _objUpdateUserProfileModel = _objUserProfileModel;
                    // Sends the picker position as the preference id, the same index BindData set
                    // from EmailNotification.
                    _objUpdateUserProfileModel.EmailNotificationId = PickerList.SelectedIndex; // for saving to database
                    _objUpdateUserProfileModel.Extension = FileExtension.GetExtension();
                    if (_imageinBase64 != null)
                    {
                        _objUpdateUserProfileModel.ImageFile = _imageinBase64;
                    }
                    else
                    {
                        _objUpdateUserProfileModel.Path = _objUpdateUserProfileModel.ProfilePath;
                    }
                    // to revert the back the number formttation
                    UpdateUserProfileModel updateResult = null;
                    if (!string.IsNullOrEmpty(_objUserProfileModel.MobileNumber))
                    {
                        // "555-123-4567" is sent as "5551234567".
                        _objUpdateUserProfileModel.MobileNumber = _objUpdateUserProfileModel.MobileNumber.Replace("-", string.Empty);
                    }

                    HeaderModel header = GenricHeaderSetting.SetHeader();
                    updateResult = await RestApi.Instance.UpdateProfile(new Get_API_Url().UpdateProfile(_baseUrl), true, header, _objUpdateUserProfileModel);
                    UserDialogs.Instance.HideHud();
                    // The toast text is the message returned by the server.
                    DependencyService.Get<IToast>().ShowToast(updateResult.Message);
                    _objUpdateUserProfileModel.MobileNumber = tempNumber;    // to set formatted number
                    // Rebinding shows the hyphenated number again, since tempNumber restored it on
                    // the shared model.
                    BindingContext = _objUpdateUserProfileModel;
                }

            }
            else 
            {
                // Both checks failing gives one combined message, not two toasts.
                if (!isPhoneValid && !isEmailValid)
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.EmailAndPhoneValidation);
                }
                else if (!isEmailValid)
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.EmailValidation);
                }
                else if (!isPhoneValid)
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.PhoneValidation);
                }
            }
        }
        catch (Exception)
        {
            UserDialogs.Instance.HideHud();
            DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
        }
    }

    /// <summary>
    /// Shared by all calls to RandomString.
    /// </summary>
    private static readonly Random _random = new Random();

    /// <summary>
    /// Adds a hyphen once the typed text grows to length 3 or 7, e.g. "555" becomes "555-" and
    /// "555-123" becomes "555-123-". Setting Text raises this handler again at length 4 or 8, which
    /// adds nothing, so the handler does not loop. Deleting characters never adds a hyphen, except
    /// in the else branch below.
    /// </summary>
    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        string entryText = MobileNumber.Text;
        if(!string.IsNullOrEmpty(e.OldTextValue) && !string.IsNullOrEmpty(e.OldTextValue))
        {
            if (e.OldTextValue.Length < e.NewTextValue.Length)
            {
                if (entryText.Length == 3 || entryText.Length == 7)
                {
                    MobileNumber.Text = MobileNumber.Text + "-"; // automatically append hyphen 
                }
            }
        }
        else
        {
            if (entryText.Length == 3 || entryText.Length == 7)
            {
                MobileNumber.Text = MobileNumber.Text + "-"; // automatically append hyphen 
            }
        }
    }

    /// <summary>
    /// Preparing the Image name
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    private static string RandomString(int length)
    {
        // Picks each of the length characters from 26 capital letters and 10 digits, with repeats
        // allowed.
        return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length)
            .Select(s => s[_random.Next(s.Length)]).ToArray());
    }
    /// <summary>
    /// Converting the image to base64
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private static string Convertbase64(Stream input)
    {
        // Copies in 16 KB chunks until Read returns 0, so a stream of any size is read in full.
        byte[] buffer = new byte[16 * 1024];
        using (MemoryStream ms = new MemoryStream())
        {
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, read);
            }
            // Encodes the whole collected buffer into one base64 string, with no data-URI prefix.
            string encodedImgBase64 = Convert.ToBase64String(ms.ToArray(), 0, Convert.ToInt32(ms.Length));
            return encodedImgBase64;
        }
    }
}
