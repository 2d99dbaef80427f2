/*
 * Shows a popup form where a resident RSVPs to one upcoming activity, then creates, updates or
 * deletes that RSVP through the REST API. The constructor fills the labels and reads the login
 * details, then starts an asynchronous lookup of any existing RSVP for the resident, activity and
 * date. A found RSVP prefills the form, switches the submit button to update and reveals the
 * delete button. The looked-up model is shared state: submit copies its first RSVP id into the
 * request, and delete sends that id. A successful submit or delete closes the popup through the
 * Mopups service.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using GallaVik.ApiHandler;
using GallaVik.CustomeRenders;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System.Globalization;

namespace GallaVik.Pages
{
    public partial class SunriseRsvpDetailPopup
    {
        /// <summary>
        /// Rebuilt on each valid submit, and holds the body that is serialized for the create call.
        /// </summary>
        RsvpRequestModel objresvpReqModel = new RsvpRequestModel();
        /// <summary>
        /// Replaced by the lookup response in GetUserExit. When it holds a first RSVP, submit and
        /// delete treat the form as an edit of that existing RSVP.
        /// </summary>
        RSVPUpdateModel objresvpUpdateModel = new RSVPUpdateModel();
        /// <summary>
        /// Reassigned before each API call, so it only holds the endpoint of the latest request.
        /// </summary>
        string _baseUrl;
        private UpcomingActivitiesResponse upcomingactivity;
        /// <summary>
        /// Set in LoadData, and supplies the ResidentId for both the lookup and the submit request.
        /// </summary>
        LoginDetailsModel LoginDetails;

        public SunriseRsvpDetailPopup(UpcomingActivitiesResponse _upcomingactivity)
        {
            InitializeComponent();
            upcomingactivity = _upcomingactivity;
            App.IsRSVPInProcess = false;
            // Stops a tap outside the popup from closing it, so it only closes through cancel, a
            // successful submit or a successful delete.
            CloseWhenBackgroundIsClicked = false;
            // LoadData must run before GetUserExit, since the lookup reads LoginDetails.
            // GetUserExit is async void, so the constructor returns before the lookup finishes,
            // and the form can be edited while it runs.
            LoadData();
            GetUserExit();
            // Picks the brand colour set. Only this branch also colours the heading text.
            if (Constant.IsSunriseFamilyOrAdmin)
            {
                btnHeading.BorderColor = Color.FromArgb(Constant.SunriseBlue);
                btnHeading.TextColor = Color.FromArgb(Constant.SunriseOrange);
                btn_submit.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
                btn_Cancel.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
                btn_Delete.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
                _frame1.BorderColor = Color.FromArgb(Constant.SunriseBlue);
                _frame2.BorderColor= Color.FromArgb(Constant.SunriseBlue);
                _frame3.BorderColor= Color.FromArgb(Constant.SunriseBlue);
                _frame4.BorderColor = Color.FromArgb(Constant.SunriseBlue);

            }
            else
            {
                btnHeading.BorderColor = Color.FromArgb(Constant.SmileBlue);
                btn_submit.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
                btn_Cancel.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
                btn_Delete.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
                _frame1.BorderColor = Color.FromArgb(Constant.SmileBlue);
                _frame2.BorderColor = Color.FromArgb(Constant.SmileBlue);
                _frame3.BorderColor = Color.FromArgb(Constant.SmileBlue);
                _frame4.BorderColor = Color.FromArgb(Constant.SmileBlue);
            }

        }

        /// <summary>
        /// Builds the labels as HTML fragments, with red asterisks on the two required fields and
        /// red validation text, hooks up the phone formatter, and loads the stored login details.
        /// </summary>
        public void LoadData()
        {
            lbl_Name.Text = "<span style=' font-size:20;'><b>" + AppResource.YourName + "<span style='color:red;'>*</span></b></span>";
            lblNameError.Text = "<span style='color:red;'>" + AppResource.RequireValidation + "</span>";

            lbl_Person.Text = "<span style=' font-size:20;'><b>" + AppResource.NoOfAttendees + "<span style='color:red;'>*</span></b></span>";
            lblPersonCountError.Text = @"<span style='color: red;'>" + AppResource.RequireValidation + "</span>";

            lbl_PhoneNumber.Text = "<span style=' font-size:20;'><b>" + AppResource.Phone + "</b></span>";
            // Subscribed in code, so each call to LoadData adds one more handler. The constructor
            // calls it once.
            txt_PhoneNumber.TextChanged += OnTextChanged;

            lblMessageToCommunity.Text = "<span style=' font-size:20;'><b>" + AppResource.MessageToCommunity + "</b></span>";

            LoginDetails = GallaVikPreferences.GetLoginDetails();

        }

        /// <summary>
        /// Checks the two required fields separately so both errors can show at once, and only
        /// calls the API when the name and the attendee count are both filled.
        /// </summary>
        private async void OnSubmit(object sender, EventArgs e)
        {
            try
            {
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
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.CreateRsvp;
                    objresvpReqModel = new RsvpRequestModel();
                    HeaderModel headerModel = GenricHeaderSetting.SetHeader();
                    objresvpReqModel.ActivityId = upcomingactivity.Id;
                    // Uses the same "MM/dd/yyyy" format as the lookup in GetUserExit, so both
                    // calls name the same date. For example, 7 March 2025 gives "03/07/2025". In
                    // .NET a "/" in a format string is the culture's date separator, so the
                    // invariant culture is used to keep it a "/".
                    objresvpReqModel.ActivityDate = upcomingactivity.ActivityDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    objresvpReqModel.ResidentId = LoginDetails.ResidentId;
                    objresvpReqModel.Name = txt_name.Text;
                    // A non-numeric count throws here and is caught below, which hides the
                    // progress bar and shows the generic error.
                    objresvpReqModel.NumberOfPersons = Convert.ToInt32(NoPerson.Text);
                    objresvpReqModel.UserId = headerModel.UserId;
                    objresvpReqModel.PhoneNumber = txt_PhoneNumber.Text;
                    objresvpReqModel.Comments = txtMessageToCommunity.Text;
                    // When the lookup found an RSVP, its id goes into both id fields so the
                    // request refers to that RSVP. Otherwise both stay unset.
                    if (objresvpUpdateModel.rsvps?.Count > 0)
                    {
                        objresvpReqModel.rsvpId = objresvpUpdateModel.rsvps[0].Id;
                        objresvpReqModel.Id = objresvpUpdateModel.rsvps[0].Id;
                    }
                    GenericWrapper<MessageResponseModel> GetResult = new GenericWrapper<MessageResponseModel>();
                    GetResult = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<MessageResponseModel>>(new Get_API_Url().CreateRsvp(_baseUrl), true, headerModel, Newtonsoft.Json.JsonConvert.SerializeObject(objresvpReqModel), GetResult);

                    // Only a success status closes the popup. Any other status leaves the form
                    // open for another try.
                    if (GetResult.StatusCode == GenericCodes.Success)
                    {
                        // A server message, when one is given, replaces the default success text.
                        if (string.IsNullOrEmpty(GetResult.DisplayMessage))
                        {
                            Controls.UserDialogs.Maui.UserDialogs.Instance.Alert(AppResource.RsvpSuccessful, AppResource.RSVPStatus, GenericCodes.OkText);
                        }
                        else
                        {
                            await DisplayAlert(AppResource.Alert, GetResult.DisplayMessage, GenericCodes.OkText);
                        }
                       
                        await Mopups.Services.MopupService.Instance.RemovePageAsync(this);

                    }
                    else
                    {
                        await DisplayAlert(AppResource.Alert, AppResource.GenericError, GenericCodes.OkText);
                    }
                    progressBar.IsVisible = false;
                }
            }
            catch (Exception exp)
            {
                progressBar.IsVisible = false;
                await DisplayAlert(AppResource.Alert, AppResource.GenericError, GenericCodes.OkText);
            }
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Mopups.Services.MopupService.Instance.RemovePageAsync(this);
        }

        /// <summary>
        /// Sends the id of the RSVP found by the lookup to the delete endpoint. A true result
        /// confirms the deletion and closes the popup, while a false result or an exception just
        /// hides the progress bar and shows no message.
        /// </summary>
        private async void OnDelete(object sender, EventArgs e)
        {

            try
            {
                progressBar.IsVisible = true;
                bool GetResult = false;

                _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.DeleteRsvp;
                HeaderModel headerModel = GenricHeaderSetting.SetHeader();

                GetResult = await RestApi.Instance.GetAsyncData_GetApi<bool>(new Get_API_Url().DeleteRsvp(_baseUrl, objresvpUpdateModel.rsvps[0].Id), true, headerModel, GetResult);

                if (GetResult)
                {
                    Controls.UserDialogs.Maui.UserDialogs.Instance.Alert(AppResource.RSVPDeleted, AppResource.RSVPStatus, AppResource.OK);

                    await Mopups.Services.MopupService.Instance.RemovePageAsync(this);
                }
                progressBar.IsVisible = false;
            }
            catch (Exception exp)
            {
                progressBar.IsVisible = false;
            }

        }

        /// <summary>
        /// Hides the name error once text is entered. Clearing the field later does not show the
        /// error again until the next submit.
        /// </summary>
        private void txt_name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txt_name.Text))
            {
                lblNameError.IsVisible = false;
            }
        }



        public void OnTextChanged(object sender, EventArgs e)
        {
            string phonenumber = txt_PhoneNumber.Text;

            // When the text grows, adds a dash after the third and the seventh character, so "555" becomes "555-" and
            // "555-123" becomes "555-123-". Setting Text raises TextChanged again, but the length
            // is then 4 or 8, so no further dash is added.
            if (e is TextChangedEventArgs args && (args.OldTextValue?.Length ?? 0) >= (phonenumber?.Length ?? 0))
            {
                return;
            }
            // Only the exact lengths 3 and 7 add a dash, so text pasted past those lengths is left
            // as typed.
            if (phonenumber.Length == 3)
            {
                txt_PhoneNumber.Text = txt_PhoneNumber.Text + "-";
            }
            else if (phonenumber.Length == 7)
            {
                txt_PhoneNumber.Text = txt_PhoneNumber.Text + "-";
            }
        }

        /// <summary>
        /// Follows the same rule as the name field, for the attendee count error.
        /// </summary>
        private void txt_NoPerson_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(NoPerson.Text))
            {
                lblPersonCountError.IsVisible = false;
            }
        }

        private void txtMessageToCommunity_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Looks up an existing RSVP for this resident, activity and date. When one comes back, its
        /// first entry fills the form and switches it to update mode with delete shown. Any failure
        /// just hides the progress bar and leaves the form in create mode.
        /// </summary>
        private async void GetUserExit()
        {
            try
            {
                progressBar.IsVisible = true;

                objresvpUpdateModel = new RSVPUpdateModel();

                _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetExistingRsvps;
                HeaderModel headerModel = GenricHeaderSetting.SetHeader();
                // Assigning the response replaces the model that submit and delete read later.
                objresvpUpdateModel = await RestApi.Instance.GetAsyncData_GetApi<RSVPUpdateModel>(new Get_API_Url().GetExistingRsvps(_baseUrl, LoginDetails.ResidentId, upcomingactivity.Id, upcomingactivity.ActivityDate.ToString("MM/dd/yyyy")), true, headerModel, objresvpUpdateModel);

                if (objresvpUpdateModel.rsvps?.Count > 0)
                {
                    txt_name.Text = objresvpUpdateModel.rsvps[0].Name;
                    NoPerson.Text = objresvpUpdateModel.rsvps[0].NumberOfPersons.ToString();
                    txt_PhoneNumber.Text = objresvpUpdateModel.rsvps[0].PhoneNumber;
                    txtMessageToCommunity.Text = objresvpUpdateModel.rsvps[0].Comments;
                    btn_submit.Text = AppResource.Update;
                    btn_Delete.IsVisible = true;
                }
                progressBar.IsVisible = false;
            }
            catch (Exception exp)
            {
                progressBar.IsVisible = false;
            }
        }
    }
}
