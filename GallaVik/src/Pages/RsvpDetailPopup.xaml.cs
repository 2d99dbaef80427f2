/*
 * A popup where the logged-in resident RSVPs to one upcoming activity, or edits or deletes an
 * existing RSVP. The constructor styles the labels and frames, reads the login details and starts
 * GetUserExit. GetUserExit looks up any RSVP for this resident, activity and date and, if one
 * exists, pre-fills the form and switches the buttons to update mode. OnSubmit checks the required
 * fields and posts to the create endpoint. OnDelete removes the loaded record. Both read
 * objresvpUpdateModel, the state that GetUserExit fills.
 */
using System.Globalization;
using Mopups.Services;
using GallaVik.ApiHandler;
using GallaVik.Behaviour;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace GallaVik.Pages;

public partial class RsvpDetailPopup : Mopups.Pages.PopupPage
{
    private string _baseUrl;
    LoginDetailsModel LoginDetails;
    UpcomingActivitiesResponse upcomingactivity;
    RsvpRequestModel objresvpReqModel = new();
    RSVPUpdateModel objresvpUpdateModel = new();
    public RsvpDetailPopup(UpcomingActivitiesResponse _upcomingactivity)
	{
		InitializeComponent();
		upcomingactivity = _upcomingactivity;

        lbl_Name.Text = "<span style=' font-size:20;'><b>" + AppResource.Name + "<span style='color:red;'>*</span></b></span>";
        lblNameError.Text = "<span style='color:red;'>" + AppResource.RequireValidation + "</span>";
        lbl_Person.Text = "<span style=' font-size:20;'><b>" + AppResource.NoOfPerson + "<span style='color:red;'>*</span></b></span>";
        lblPersonCountError.Text = "<span style='color: red;'>" + AppResource.RequireValidation + "</span>";
        lbl_PhoneNumber.Text = "<span style=' font-size:20;'><b>" + AppResource.PhoneNumber + "</b></span>";
        lblMessageToCommunity.Text = "<span style=' font-size:20;'><b>" + AppResource.MessageToCommunity + "</b></span>";

        txt_PhoneNumber.TextChanged += OnTextChanged;

        LoginDetails = GallaVikPreferences.GetLoginDetails();

        frame1.BorderColor = Color.FromArgb(Constant.SmileBlue);
        frame2.BorderColor = Color.FromArgb(Constant.SmileBlue);
        frame3.BorderColor = Color.FromArgb(Constant.SmileBlue);
        frame4.BorderColor = Color.FromArgb(Constant.SmileBlue);

        btn_submit.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
        btn_Delete.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
        btnCancel.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
        // GetUserExit is async void, so the constructor returns before the lookup finishes, and
        // the fields are filled in later when the response arrives.
        GetUserExit();
    }
    private async void GetUserExit()
    {
        try
        {
            progressBar.IsVisible = true;
            objresvpUpdateModel = new RSVPUpdateModel();
            _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetExistingRsvps;
            var _headerModel = GenricHeaderSetting.SetHeader();
            // The date is sent as two-digit month, two-digit day and four-digit year, so month 3
            // day 7 becomes 03/07 followed by the year.
            var api = new Get_API_Url().GetExistingRsvps(_baseUrl, LoginDetails.ResidentId, upcomingactivity.Id, upcomingactivity.ActivityDate.ToString("MM/dd/yyyy"));
            RSVPUpdateModel responseTask = await RestApi.Instance.GetAsyncData_GetApi<RSVPUpdateModel>(api, true, _headerModel, objresvpUpdateModel);
            objresvpUpdateModel = responseTask;
            // Only the first returned RSVP is used to fill the form and, later, for its Id.
            if (objresvpUpdateModel.rsvps.Count > 0)
            {
                txt_name.Text = objresvpUpdateModel.rsvps[0].Name;
                NoPerson.Text = objresvpUpdateModel.rsvps[0].NumberOfPersons.ToString();
                txt_PhoneNumber.Text = objresvpUpdateModel.rsvps[0].PhoneNumber;
                txtMessageToCommunity.Text = objresvpUpdateModel.rsvps[0].Comment;
                btn_submit.Text = AppResource.Update;
                btn_Delete.IsVisible = true;
            }
            progressBar.IsVisible = false;
        }
        catch (Exception)
        {
            // Any failure just hides the progress bar, leaving the form blank as for a new RSVP.
            progressBar.IsVisible = false;
        }
    }
    private async void OnSubmit(object sender, EventArgs e)
    {
        try
        {
            // The two checks are independent, so both error labels can show at once. The request
            // is built only when both fields are non-empty.
            if (string.IsNullOrEmpty(txt_name.Text))
            {
                lblNameError.IsVisible = true;
            }
            if (string.IsNullOrEmpty(NoPerson.Text))
            {
                lblPersonCountError.IsVisible = true;
            }

            if (!string.IsNullOrEmpty(NoPerson.Text) && !string.IsNullOrEmpty(txt_name.Text))
            {
                progressBar.IsVisible = true;
                _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.CreateRsvpOld;
                objresvpReqModel = new RsvpRequestModel();
                var _headerModel = GenricHeaderSetting.SetHeader();
                objresvpReqModel.ActivityId = upcomingactivity.Id;
                objresvpReqModel.ActivityDate = upcomingactivity.ActivityDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                objresvpReqModel.ResidentId = LoginDetails.ResidentId;
                objresvpReqModel.Name = txt_name.Text;
                // Convert.ToInt32 throws on non-numeric text. The catch below then hides the
                // progress bar and leaves the popup open.
                objresvpReqModel.NumberOfPersons = Convert.ToInt32(NoPerson.Text);
                objresvpReqModel.UserId = _headerModel.UserId;
                objresvpReqModel.PhoneNumber = txt_PhoneNumber.Text;
                objresvpReqModel.Comment = txtMessageToCommunity.Text;
                // When GetUserExit loaded an existing RSVP, its Id goes into both Id and rsvpId.
                // The same create call then carries the existing record instead of a new one.
                if (objresvpUpdateModel.rsvps.Count > 0)
                {
                    objresvpReqModel.Id = objresvpUpdateModel.rsvps[0].Id;
                    objresvpReqModel.rsvpId = objresvpUpdateModel.rsvps[0].Id;
                }
                bool responseTask = await RestApi.Instance.CreateRSVP(new Get_API_Url().CreateRsvp(_baseUrl), true, _headerModel, objresvpReqModel);
                // The popup closes only on a true result. On false it stays open with no message
                // and the progress bar hidden.
                if (responseTask)
                {
                    await DisplayAlert(AppResource.RsvpSuccessful, AppResource.RSVPStatus, AppResource.OK);
                    await MopupService.Instance.RemovePageAsync(this);
                }
                progressBar.IsVisible = false;
            }
        }
        catch (Exception)
        {
            progressBar.IsVisible = false;
        }
    }
    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        await MopupService.Instance.RemovePageAsync(this);
    }
    private async void OnDelete(object sender, EventArgs e)
    {
        try
        {
            progressBar.IsVisible = true;
            bool responseTask = false;
            _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.DeleteRsvp;
            var _headerModel = GenricHeaderSetting.SetHeader();
            // rsvps[0] is read without a count check. The delete button is made visible in
            // GetUserExit only after a record was found.
            responseTask = await RestApi.Instance.GetAsyncData_GetApi<bool>(new Get_API_Url().DeleteRsvp(_baseUrl, objresvpUpdateModel.rsvps[0].Id), true, _headerModel, responseTask);
            if (responseTask)
            {
                Controls.UserDialogs.Maui.UserDialogs.Instance.Alert(AppResource.RSVPDeleted, AppResource.RSVPStatus, AppResource.OK);
                await MopupService.Instance.RemovePageAsync(this);
            }
            progressBar.IsVisible = false;
        }
        catch (Exception)
        {
            progressBar.IsVisible = false;
        }
    }

    private void txt_name_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (!string.IsNullOrEmpty(txt_name.Text))
        {
            // The error is hidden once text is entered but is not shown again if the field is
            // cleared. Only OnSubmit shows it.
            lblNameError.IsVisible = false;
        }
    }
    /// <summary>
    /// Adds a dash after the third and seventh characters, giving a form like 555-123-4567. It runs
    /// on every change, but only adds the dash while the text grows, so deleting back past it works.
    /// </summary>
    public void OnTextChanged(object sender, EventArgs e)
    {
        string cleanedNumber = txt_PhoneNumber.Text ?? string.Empty;
        // A change counts as growth when the new text is longer than the old text. It also counts
        // as growth when the event args carry no old value.
        bool isGrowing = !(e is TextChangedEventArgs args) || (args.OldTextValue ?? string.Empty).Length < cleanedNumber.Length;
        // Typing the third digit takes "55" to "555", so the length is 3 and a dash is added.
        // Deleting from "555-" back to "555" is not growth, so no dash is re-added.
        if (isGrowing && (cleanedNumber.Length == 3 || cleanedNumber.Length == 7))
        {
            // Setting Text raises TextChanged again with length 4 or 8. Neither is 3 or 7, so the
            // handler does not loop.
            txt_PhoneNumber.Text = txt_PhoneNumber.Text +"-";
        }
    }

    private  void txt_NoPerson_TextChanged(object sender, TextChangedEventArgs e)
    {
       
        if (!string.IsNullOrEmpty(NoPerson.Text))
        {
            // Like the name field, this hides the error only when the field is non-empty. Clearing
            // the field does not bring the error back.
            lblPersonCountError.IsVisible = false;
            
        }
    }

}
