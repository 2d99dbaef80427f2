/*
 * Builds a three-tab messaging page in which each tab wraps its own page in a navigation stack
 * with the base-colour bar. On each appearance, when the app holds a notification count, it asks
 * the server to mark messages as read. Back presses pop the current tab's stack and always report
 * the press as handled.
 */
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.Pages.Resident;
using GallaVik.ResponseModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using Constant = GallaVik.Helpers.Constant;

namespace GallaVik.Pages.Sunrise;

public partial class ResidentMessagingTabbedPage : TabbedPage
{
	/// <summary>
	/// Read once at construction; its UserId identifies the reader in the mark-read request.
	/// </summary>
	LoginModel _objLoginModel;
    /// <summary>
    /// Passed into the GET call and replaced by the returned result on each call.
    /// </summary>
    GenericWrapper<NotificationModel> notificationCountResponse;
    public ResidentMessagingTabbedPage()
	{
        if (Utility.IsIOS())
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }
        Title = AppResource.Messages;
        SelectedTabColor = Microsoft.Maui.Graphics.Colors.White;
        UnselectedTabColor = Microsoft.Maui.Graphics.Colors.LightGray;

        _objLoginModel = GallaVikPreferences.GetOriginalLoginDetails();
        Children.Add(new NavigationPage(new CommunityCommunication()) { Title = AppResource.Staff, BarBackgroundColor = Color.FromArgb(Constant.BaseColor) });
        Children.Add(new NavigationPage(new AvaliableResidentDirectory()) { Title = AppResource.Residents, BarBackgroundColor = Color.FromArgb(Constant.BaseColor) });
        Children.Add(new NavigationPage(new SunriseGroupPage()) { Title = AppResource.Groups, BarBackgroundColor = Color.FromArgb(Constant.BaseColor) });
        this.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
	}
    protected override bool OnBackButtonPressed()
    {
        try
        {
            (CurrentPage as NavigationPage).PopAsync();

        }
        catch (Exception)
        {

        }
        // Returning true stops the back press from leaving the tabbed page, even when the pop
        // throws.
        return true;
    }
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await ResetNotificationCount();
    }

    private async Task ResetNotificationCount()
    {
        // Skips the request when no notification count is held.
        if (!string.IsNullOrEmpty(App.NotificationCount))
        {
            // Selects the first message module whose abbreviation matches r2c, ignoring case; its
            // Id scopes the request.
            var selectedModule = GallaVikPreferences.GetMessageModules().Where(x => x.Abbreviation.ToLower().Equals("r2c")).FirstOrDefault();
            string grpurl = GallaVikPreferences.GetBaseUrl() + Domain.MarkReadByR2C;
            var url = new Get_API_Url().MarkReadByR2C(grpurl, selectedModule.Id, GallaVikPreferences.GetResidentOrDivisionId(), _objLoginModel.UserId, 5);
            notificationCountResponse = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<NotificationModel>>(url, true, GenricHeaderSetting.SetHeader(), notificationCountResponse);
        }
    }

}
