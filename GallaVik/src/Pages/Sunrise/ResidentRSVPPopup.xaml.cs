/*
 * Asks the resident whether they will attend the upcoming activity given to the constructor. Yes
 * posts an attending RSVP for that activity, its date and the logged-in resident, shows an alert
 * with the outcome, and closes the popup. Cancel only closes it.
 */
using Mopups.Services;
using Newtonsoft.Json;
using GallaVik.Model;
using GallaVik.ResponseModel;
using GallaVik.Helpers;
using GallaVik.ApiHandler;
using Controls.UserDialogs.Maui;

namespace GallaVik.Pages.Sunrise;
public partial class ResidentRSVPPopup : Mopups.Pages.PopupPage
{
    RSVPUpdateModel objresvpUpdateModel = new RSVPUpdateModel();
    private string _baseUrl;
    UpcomingActivitiesResponse upcomingactivity;
    GenericWrapper<ResidentRsvpResponseModel> response;
    /// <summary>
    /// Yes_Clicked reads this activity's Id and ActivityDate, so the popup needs a real activity
    /// here.
    /// </summary>
    public ResidentRSVPPopup(UpcomingActivitiesResponse _upcomingactivity)
    {
        upcomingactivity = _upcomingactivity;
        InitializeComponent();
    }

    private async void Yes_Clicked(object sender, EventArgs e)
    {
        try
        {
            progressBar.IsVisible = true;
            _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.CreateRsvpForSunriseResident;

            var headers = GenricHeaderSetting.SetHeader();
            // The invariant culture keeps the date as two-digit month, two-digit day and
            // four-digit year whatever the device locale.
            var obj = new ResidentRsvpRequestModel
            {
                ActivityId = upcomingactivity.Id,
                ActivityDate = upcomingactivity.ActivityDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                ResidentId = GallaVikPreferences.GetLoginDetails().ResidentId,
                UserId = headers.UserId,
                IsAttendingActivity = true
            };
            response = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<ResidentRsvpResponseModel>>(new Get_API_Url().CreateRsvp(_baseUrl), true, headers, JsonConvert.SerializeObject(obj), response);
            // Only a success status closes the popup. Any other status toasts the server's display
            // message and leaves the popup open for another try.
            if (response.StatusCode == GenericCodes.Success)
            {
                progressBar.IsVisible = false;
                // A successful call can still carry an invalid result, which is shown as not
                // submitted.
                if (response.Result.IsValid)
                {
                    UserDialogs.Instance.Alert(AppResource.RsvpSuccessful, AppResource.RSVPStatus, AppResource.OK);
                }
                else
                {
                    UserDialogs.Instance.Alert(AppResource.RSVPNotSubmitted, AppResource.RSVPStatus, AppResource.OK);
                }
                await MopupService.Instance.RemovePageAsync(this);
            }
            else
            {
                DependencyService.Get<DependancyService.IToast>().ShowToast(response.DisplayMessage);
            }
        }
        catch (Exception)
        {

        }
        finally
        {
            // Runs after success, failure or a caught exception, so the progress bar is hidden
            // once the tap finishes.
            progressBar.IsVisible = false;
        }
    }
    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        // Closes without sending any RSVP.
        await MopupService.Instance.RemovePageAsync(this);
    }
}
