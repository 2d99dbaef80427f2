/*
 * Checks the entered email and asks the server to handle a forgotten password for it, then closes
 * the popup and shows the server's reply text in an alert.
 */
using Mopups.Pages;
using Mopups.Services;
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.ResponseModel;
using Controls.UserDialogs.Maui;
namespace GallaVik.Pages;

//These code for Forget Password option
public partial class ForgotEmailPopUp : PopupPage
{
	public ForgotEmailPopUp()
	{
		InitializeComponent();
	}
    public async void Forget_Password(System.Object sender, EventArgs e)
    {

        // The entry's validator result gates the request; an invalid address stops here before any
        // loading indicator appears.
        if (emailforgetPasswordValidator.IsValid == false)
        {
            UserDialogs.Instance.Alert(AppResource.InvalidEmail, null, null, null, null);
            return;
        }
        UserDialogs.Instance.ShowLoading();
        var Burl = GallaVikPreferences.GetBaseUrl();
        var client = new Get_API_Url();
        var Url = Burl + Domain.ApiForgotPassword;
        var collegelogin = GallaVikPreferences.GetLoginDetails();

        HeaderModel headerModel = GenricHeaderSetting.SetHeader() ;
        var objResponse = await RestApi.Instance.ForgotPassword(client.ForgotPassword(Url, txt_email.Text), true, headerModel);
        // The popup closes before the reply alert, and the loading indicator is hidden only after
        // that alert is raised.
        await MopupService.Instance.RemovePageAsync(this, true);
        UserDialogs.Instance.Alert(objResponse, AppResource.ForgotPassword, AppResource.OK, null, null);
        UserDialogs.Instance.HideHud();
    }
}
