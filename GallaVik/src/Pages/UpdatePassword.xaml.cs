/*
 * Lets the user change their password on a page coloured with one of two colour constants, chosen
 * by a flag. The constructor builds the endpoint URL and makes the request model the page's
 * binding context. A tap on the update button checks three validators in order and alerts on the
 * first one that fails. When all three pass, it stamps the user id from the header onto the model,
 * sends it and shows the server's message as a toast. It then clears the three entries.
 */
using Controls.UserDialogs.Maui;
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UpdatePassword : ContentPage
{
    /// <summary>
    /// Stays empty until the constructor appends the change-password path to the stored base URL.
    /// </summary>
    string _baseUrl = "";
    /// <summary>
    /// One instance serves both as the binding context and as the request body, so the request
    /// sends whatever the model holds when the button is tapped.
    /// </summary>
    UpdatePasswordRequestModel _objUpdatePasswordRequestModel = new UpdatePasswordRequestModel();
    public UpdatePassword()
    {
        Title = AppResource.UpdatePassword;
        BindingContext = _objUpdatePasswordRequestModel;
        InitializeComponent();
        // Read once per page instance, so a base URL changed later is not picked up by an open
        // page.
        _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.ChangePassword;
        // Both branches colour the same seven controls, so adding a control means editing both.
        if (Constant.IsSunriseFamilyOrAdmin)
        {
            lblCurrentPwd.TextColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SunriseBlue);
            lblNewPwd.TextColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SunriseBlue);
            lblConfirmPwd.TextColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SunriseBlue);

            btnUpdate.BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SunriseBlue);

            _frame1.BorderColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SunriseBlue);
            _frame2.BorderColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SunriseBlue);
            _frame3.BorderColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SunriseBlue);
        }
        else
        {
            lblCurrentPwd.TextColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SmileBlue);
            lblNewPwd.TextColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SmileBlue);
            lblConfirmPwd.TextColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SmileBlue);

            btnUpdate.BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SmileBlue);

            _frame1.BorderColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SmileBlue);
            _frame2.BorderColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SmileBlue);
            _frame3.BorderColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SmileBlue);
        }
    }

    public async void Update_Password(object sender, EventArgs e)
    {
        // Only the first failing validator produces an alert, so at most one message appears per
        // tap.
        if (!(requireOldPasswordtValidator.IsValid))
        {
            UserDialogs.Instance.Alert(AppResource.InsertCurrentPassword, AppResource.Error, AppResource.OK);
        }
        else if (!requireNewPasswordValidator.IsValid)
        {
            // The new-password validator fails both when the entry is empty and when the format is
            // wrong, and the entry's text decides which message is shown.
            if (string.IsNullOrEmpty(NewPassword.Text))
            {
                UserDialogs.Instance.Alert(AppResource.InsertNewPassword, AppResource.Error, AppResource.OK);
            }
            else
            {
                UserDialogs.Instance.Alert(AppResource.InvalidPasswordError, AppResource.InvalidPassword, AppResource.OK);
            }
        }
        else if (!comparePasswordValidator.IsValid)
        {
            UserDialogs.Instance.Alert(AppResource.ConfirmPasswordNotMatch, AppResource.Error, AppResource.OK);
        }
        else
        {
            var header = GenricHeaderSetting.SetHeader();
            UserDialogs.Instance.ShowLoading(AppResource.Loading);
            // The user id comes from the freshly built header on each tap, not from anything bound
            // on the page.
            _objUpdatePasswordRequestModel.UserId = header.UserId;
            UpdatePasswordResponseModel objUpdatePassword = await RestApi.Instance.UpdatePassword(new Get_API_Url().UpdatePassword(_baseUrl), true, header, _objUpdatePasswordRequestModel);
            UserDialogs.Instance.HideHud();
            // The toast shows the server's message whether the call succeeded or failed.
            DependencyService.Get<IToast>().ShowToast(objUpdatePassword.Message);
            // The entries are cleared after a failure as well, so a retry needs all three
            // passwords typed again.
            ClearFields();
            // After a forced change, fingerprint sign-in is turned off and the app goes back to
            // the login screen. The new password must then be typed in full. A call that failed
            // leaves the user here to try again.
            if (App.IsForcePasswordUpdate && !objUpdatePassword.IsFailed)
            {
                App.IsForcePasswordUpdate = false;
                GallaVikPreferences.SetBiometricPreference(false);
                Application.Current.MainPage = new NavigationPage(new Pages.Login())
                {
                    BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor)
                };
            }
        }
    }

    public void ClearFields()
    {
        OldPassword.Text = "";
        NewPassword.Text = "";
        confirmPassword.Text = "";
    }
}
