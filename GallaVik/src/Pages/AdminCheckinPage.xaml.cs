/*
 * Loads one activity's check-in data for a given date from the admin check-in endpoint, shows the
 * residents in grouped lists, and posts the chosen check-ins back. The constructor starts
 * GetCheckin without awaiting it. That method builds Participants rows from the response and seeds
 * the static postCheckinModelList with the residents the server already lists as selected, split
 * into parent residents and per-division shared residents. Button_Clicked later adds the page's
 * comment, date and cancel or no-attendance boxes to that same object, serializes it and posts it.
 * The static object is replaced when a page is constructed and after a successful post, so all
 * instances of the page share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using Controls.UserDialogs.Maui;

namespace GallaVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdminCheckinPage : ContentPage
    {
        /// <summary>
        /// Admin check-in GET address, set once in the constructor from the stored base URL;
        /// GetCheckin adds the activity and date to it through Get_API_Url.
        /// </summary>
        string _baseUrl;
        /// <summary>
        /// Cleared only while GetCheckin ticks chkNone or chkCancel from loaded state and set back
        /// to true right after, so code that runs during those assignments sees false.
        /// </summary>
        public bool PerformOperation = true;
        GenericWrapper<ActivityCheckInModel> response;
        /// <summary>
        /// Stays null until a load succeeds; Button_Clicked refuses to post while it is null.
        /// </summary>
        ActivityCheckInModel model;
        /// <summary>
        /// Request body for the post. It is static, so all instances share it: the constructor
        /// replaces it, GetCheckin seeds it with the server's selections, and a successful post
        /// replaces it again.
        /// </summary>
        public static CheckInUpdate postCheckinModelList;
        /// <summary>
        /// Day the post is made for; only its year, month and day are sent.
        /// </summary>
        public DateTime FromTime;
        /// <summary>
        /// Activity residents first, then other residents; stays null when the response has
        /// neither.
        /// </summary>
        List<Participants> activityResidentList;
        /// <summary>
        /// Participant residents flattened across divisions; stays null when there are none, which
        /// is why the selected-resident loop checks it before use.
        /// </summary>
        List<Participants> participantList;
        public bool IsEditMode;
        /// <summary>
        /// Engagement levels of the last loaded check-in in descending ColumnOrder; after a load it
        /// is the same list object as model.EngagementLevels.
        /// </summary>
        public static List<EngagementLevel> LocalEngagementLevels;
        public bool IsUnckeckInProgress;

        public AdminCheckinPage(int activityId, string checkInDate, DateTime fromTime, bool edit = false)
        {
            IsEditMode = edit;
            // Must be set before GetCheckin runs, because the request address is built from it.
            _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetAdminCheckin;
            // Must run before GetCheckin, whose continuation writes to txtComments, both lists,
            // the wrappers and the checkboxes.
            InitializeComponent();
            FromTime = fromTime;
            LocalEngagementLevels = new List<EngagementLevel>();
            // Replaced before loading so that the selections GetCheckin seeds do not mix with
            // entries left by an earlier page.
            postCheckinModelList = new CheckInUpdate();
            // Not awaited. GetCheckin yields at Task.Yield, so the constructor finishes and the
            // colours below are applied before the request goes out.
            GetCheckin(activityId, checkInDate);
            this.chkAll.Color = Color.FromArgb(Constant.BaseColor);
            this.chkCancel.Color = Color.FromArgb(Constant.BaseColor);
            this.chkNone.Color = Color.FromArgb(Constant.BaseColor);
            // Sunrise gets its blue and the neighborhood wording on the participant header.
            // Otherwise Smile blue and the participant wording are used, with a plain blue frame
            // border. The label text matches what ParticipantListHeader_Tapped sets when the list
            // is hidden.
            if (GallaVikPreferences.GetIsSunrise()) {
                btnCheckin.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
                participantContainer.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
                lblResidentTitle.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
                
                _frame1.BorderColor = Color.FromArgb(Constant.SunriseBlue);
                this.participantResidentLabel.Text = AppResource.ShowOtherNeighborhoods;
            }
            else {
                btnCheckin.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
                participantContainer.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
                lblResidentTitle.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
                this.participantResidentLabel.Text = AppResource.ShowParticipantResidents;
                _frame1.BorderColor = Colors.Blue;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                Navigation.PopAsync();
            }
            catch (Exception)
            {

            }
            // Returning true marks the back press as handled, so the page's own PopAsync does the
            // navigation instead of the platform.
            return true;
        }
        /// <summary>
        /// On success this fills both lists, sizes them, restores the cancel or no-attendance box,
        /// seeds postCheckinModelList and subscribes to the rebind message. A non-success status or
        /// an exception ends in an alert. It is async void, so every failure has to be caught here.
        /// </summary>
        public async void GetCheckin(int activityId, string checkInDate)
        {
            try
            {
                // Estimated row height in points, used only to size the participant list.
                const int heightPerItem = 40;
                HeaderModel headerModel = GenricHeaderSetting.SetHeader();
                // Yielding returns control to the constructor before the loading indicator is
                // shown and the request starts.
                await Task.Yield();
                UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
                response = new GenericWrapper<ActivityCheckInModel>();
                response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<ActivityCheckInModel>>(new Get_API_Url().GetCheckInForAdmin(_baseUrl, activityId, checkInDate), true, headerModel, response);
                if (response.StatusCode == GenericCodes.Success)
                {
                    model = response.Result;
                    // Sorted once here so every row's EngagementLevels names, and
                    // LocalEngagementLevels, follow descending ColumnOrder.
                    this.model.EngagementLevels = model.EngagementLevels.OrderByDescending(x => x.ColumnOrder).ToList();
                    this.txtComments.Text = model.Comment;
                    LocalEngagementLevels = model.EngagementLevels;
                    if (model.ActivityResidents.Any() || model.OtherResidents.Any())
                    {
                        activityResidentList = new List<Participants>();
                        if (model.ActivityResidents.Any())
                        {
                            // Header for the activity group: GroupResidents when other residents
                            // will form a second group, otherwise ActivityResidents.
                            string text = (model.OtherResidents.Any() ? AppResource.GroupResidents : AppResource.ActivityResidents);
                            foreach (ActivityResident item in model.ActivityResidents)
                            {
                                List<ActivityCheckIn> selectedResidents = model.SelectedResidents;
                                // A resident is selected when SelectedResidents has an entry with
                                // its id, and that entry's LevelId is carried over. A null
                                // SelectedResidents leaves everyone unselected.
                                ActivityCheckIn activityCheckIn = ((selectedResidents == null) ? null : selectedResidents.FirstOrDefault(x => x.ResidentId == item.Id));
                                activityResidentList.Add(new Participants
                                {
                                    DivisionId = item.DivisionId,
                                    IsEngagementLevelEnabled = model.IsEngagementLevelEnabled,
                                    IsParent = true,
                                    Id = item.Id,
                                    Name = item.Name,
                                    DivisionName = text,
                                    EngagementLevels = model.EngagementLevels.Select(x => x.Name).ToList(),
                                    IsSelected = (activityCheckIn != null),
                                    LevelId = ((activityCheckIn == null) ? null : activityCheckIn.LevelId)
                                });
                            }
                        }
                        if (model.OtherResidents.Any())
                        {
                            // Every other resident goes under the Others header with engagement
                            // levels turned off, whatever the model's IsEngagementLevelEnabled
                            // says.
                            foreach (ActivityResident item2 in model.OtherResidents)
                            {
                                List<ActivityCheckIn> selectedResidents2 = model.SelectedResidents;
                                ActivityCheckIn activityCheckIn2 = ((selectedResidents2 == null) ? null : selectedResidents2.FirstOrDefault(x => x.ResidentId == item2.Id));
                                activityResidentList.Add(new Participants
                                {
                                    Id = item2.Id,
                                    Name = item2.Name,
                                    DivisionId = item2.DivisionId,
                                    DivisionName = AppResource.Others,
                                    IsParent = true,
                                    IsEngagementLevelEnabled = false,
                                    EngagementLevels = model.EngagementLevels.Select(x => x.Name).ToList(),
                                    IsSelected = (activityCheckIn2 != null),
                                    LevelId = ((activityCheckIn2 == null) ? null : activityCheckIn2.LevelId)
                                });
                            }
                        }
                        // GroupBy keeps the order in which keys first appear, so the activity
                        // group comes before Others.
                        IEnumerable<Grouping<string, Participants>> enumerable = activityResidentList.GroupBy(item => item.DivisionName).Select(itemgroup => new Grouping<string, Participants>(itemgroup.Key, itemgroup));
                        ActivityResidentsList.ItemsSource = enumerable;
                        ActivityResidentsList.HeightRequest = App.ScreenHeight - 100;
                        // NoAttendance takes precedence: when both flags are set, only chkNone is
                        // ticked.
                        if (model.NoAttendance)
                        {
                            PerformOperation = false;
                            this.chkNone.IsChecked = true;
                        }
                        else if (model.CancelCheckin)
                        {
                            PerformOperation = false;
                            this.chkCancel.IsChecked = true;
                        }
                        PerformOperation = true;
                    }
                    else
                    {
                        // With no activity or other residents the cancel and no-attendance buttons
                        // are hidden as well. Button_Clicked then leaves CancelCheckin and
                        // NoAttendance as they already are in the request.
                        this.ActivityResidentWrapper.IsVisible = false;
                        this.ActivityResidentWrapperButtons.IsVisible = false;
                    }
                    if (model.ParticipantResidents.Any())
                    {
                        participantList = new List<Participants>();
                        foreach (ParticipantModel particiapntResident in model.ParticipantResidents)
                        {
                            foreach (ActivityResident resident in particiapntResident.Residents)
                            {
                                List<ActivityCheckIn> selectedResidents3 = model.SelectedResidents;
                                ActivityCheckIn activityCheckIn3 = ((selectedResidents3 != null) ? selectedResidents3.FirstOrDefault(x => x.ResidentId == resident.Id) : null);
                                // Rows from divisions that do not share the activity count as
                                // parents. Rows from shared divisions are later posted grouped by
                                // division.
                                participantList.Add(new Participants
                                {
                                    Id = resident.Id,
                                    Name = resident.Name,
                                    DivisionId = particiapntResident.DivisionId,
                                    DivisionName = particiapntResident.DivisionName,
                                    IsParent = !particiapntResident.IsActivityShared,
                                    IsEngagementLevelEnabled = particiapntResident.IsEngagementLevelEnabled,
                                    EngagementLevels = model.EngagementLevels.Select(x => x.Name).ToList(),
                                    IsSelected = (activityCheckIn3 != null),
                                    LevelId = ((activityCheckIn3 == null) ? null : activityCheckIn3.LevelId)
                                });
                            }
                        }
                        IEnumerable<Grouping<string, Participants>> enumerable2 = participantList.GroupBy(item => item.DivisionName).Select(itemgroup => new Grouping<string, Participants>(itemgroup.Key, itemgroup, GetDefaultItem(itemgroup, false)));
                        // Each group adds one header row. For example, 5 residents in 2 divisions
                        // give 7 rows, 7 × 40 = 280 ≤ 300, so the height is 380; 8 or more rows
                        // give a fixed 300.
                        int val = participantList.Count + enumerable2.Count();
                        this.ParticipantResidentsList.HeightRequest = (val * heightPerItem <= 300) ? (val * heightPerItem + 100) : 300;
                        ParticipantResidentsList.ItemsSource = enumerable2;
                    }
                    else
                    {
                        ParticipantResidentWrapper.IsVisible = false;
                    }
                    // Seeds the request with the server's current selections, so a post without
                    // any change sends them back unchanged.
                    if (this.model.SelectedResidents != null && this.model.SelectedResidents.Any())
                    {
                        foreach (int id in model.SelectedResidents.Select(x => x.ResidentId))
                        {
                            Participants participant = participantList?.FirstOrDefault(x => x.Id == id);
                            // An id is a parent check-in when it belongs to the activity or other
                            // residents, or to a participant row marked IsParent.
                            if ((this.activityResidentList != null && activityResidentList.Select(x => x.Id).Contains(id)) || (participantList != null && participantList.Select(x => x.Id).Contains(id) && participant != null && participant.IsParent))
                            {
                                // LevelId comes from the first SelectedResidents entry with this
                                // id.
                                postCheckinModelList.ParentResidents.Add(new ParentActivityCheckIn
                                {
                                    LevelId = model.SelectedResidents.FirstOrDefault(x => x.ResidentId == id).LevelId,
                                    ResidentId = id
                                });
                            }
                            else
                            {
                                // Without participant residents, an id outside the activity lists
                                // is skipped; ids found in neither list are dropped the same way.
                                if (participantList == null) continue;
                                if (participantList.Select(x => x.Id).Contains(id))
                                {
                                    Participants participant1 = participantList.FirstOrDefault(x => x.Id == id);
                                    // Shared residents are grouped one entry per DivisionId. For
                                    // example, ids 11 and 12 in the same shared division give one
                                    // SharedActivityCheckIn with two residents: the first creates
                                    // the entry and the second is appended to it.
                                    if (postCheckinModelList.SharedResidents.Select(x => x.DivisionId).Contains(participant1.DivisionId))
                                    {
                                        postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == participant1.DivisionId).SharedResidents.Add(new ParentActivityCheckIn
                                        {
                                            LevelId = participant1.LevelId,
                                            ResidentId = participant1.Id
                                        });
                                    }
                                    else
                                    {
                                        postCheckinModelList.SharedResidents.Add(new SharedActivityCheckIn
                                        {
                                            DivisionId = participant1.DivisionId,
                                            IsEngagementLevelEnabled = participant1.IsEngagementLevelEnabled,
                                            SharedResidents = new List<ParentActivityCheckIn>
                                                {
                                                    new ParentActivityCheckIn
                                                    {
                                                        LevelId = participant1.LevelId,
                                                        ResidentId = participant1.Id
                                                    }
                                                }
                                        });
                                    }
                                }
                            }
                        }
                    }
                    // Subscribed on each successful load, replacing an earlier page's subscription.
                    // Messages are forwarded only while App.CallMessagingCenter is set, so other code
                    // can silence this page without unsubscribing.
                    MessagingCenter.Unsubscribe<string, CheckInInfo>("AdminCheckinPage", "RebindParticipantResidents");
                    MessagingCenter.Subscribe<string, CheckInInfo>("AdminCheckinPage", "RebindParticipantResidents", delegate (string sender, CheckInInfo arg)
                    {
                        if (App.CallMessagingCenter)
                        {
                            this.PartiipantsAllCheckbox_Tapped(arg);
                        }
                    });
                }
                else
                {
                    // The server answered with a non-success status; its own DisplayMessage is
                    // shown and model stays null.
                    UserDialogs.Instance.HideHud();
                    await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
                }
            }
            catch (Exception)
            {
                // The load could not finish, so the user is told before the page is left empty.
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, AppResource.CannotCheckinNow, GenericCodes.OkText);
            }
            // Runs on every path, including success, where the indicator is not hidden anywhere
            // else.
            UserDialogs.Instance.HideHud();
        }

        /// <summary>
        /// Validates the selection, fills the shared request from the page, posts it, and reports
        /// the result. Only a confirmed update clears the request and leaves the page.
        /// </summary>
        async void Button_Clicked(object sender, EventArgs e)
        {
            // model stays null when the load failed or has not finished yet, so there is nothing
            // to post against.
            if (model == null)
            {
                await DisplayAlert(AppResource.Alert, AppResource.CannotCheckinNow, GenericCodes.OkText);
                return;
            }
            // A post needs at least one parent or shared resident, or the cancel or no-attendance
            // box ticked.
            if (!AdminCheckinPage.postCheckinModelList.ParentResidents.Any() && !AdminCheckinPage.postCheckinModelList.SharedResidents.Any() && !this.chkCancel.IsChecked && !this.chkNone.IsChecked)
            {
                await DisplayAlert(AppResource.Alert, AppResource.SelectResidentToCheckin, GenericCodes.OkText);
            }
            else
            {
                HeaderModel headerModel = GenricHeaderSetting.SetHeader();
                string text = GallaVikPreferences.GetBaseUrl() + Domain.PostAdminCheckin;
                // Always sent as true, regardless of the loaded model's IsEngagementLevelEnabled.
                postCheckinModelList.IsEngagementLevelEnabled = true;
                postCheckinModelList.Comments = txtComments.Text;
                postCheckinModelList.ActivityId = model.ActivityId;
                // Built as year-month-day without zero padding; month 3 and day 5 give "…-3-5".
                postCheckinModelList.CheckInTime = FromTime.Year + "-" + FromTime.Month + "-" + FromTime.Day;
                // Copied only when the buttons are shown; otherwise whatever values the request
                // already holds are sent.
                if (this.ActivityResidentWrapperButtons.IsVisible)
                {
                    postCheckinModelList.CancelCheckin = chkCancel.IsChecked;
                    postCheckinModelList.NoAttendance = chkNone.IsChecked;
                }

                UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
                GenericWrapper<PostCheckinResponseModel> genericWrapper = new GenericWrapper<PostCheckinResponseModel>();
                // The whole static object is serialized, including the residents seeded by
                // GetCheckin and any changes made to it since.
                genericWrapper = await RestApi.Instance.PostCheckin<GenericWrapper<PostCheckinResponseModel>>(text, true, headerModel, JsonConvert.SerializeObject(AdminCheckinPage.postCheckinModelList), genericWrapper);
                if (genericWrapper.StatusCode == GenericCodes.Success)
                {
                    PostCheckinResponseModel postCheckinResponse = genericWrapper.Result;
                    UserDialogs.Instance.HideHud();
                    // Counts as done only when IsUpdated is set and a message came back; only then
                    // is the request cleared and the page popped.
                    if (postCheckinResponse.IsUpdated && !string.IsNullOrEmpty(postCheckinResponse.Message))
                    {
                        await DisplayAlert(AppResource.Alert, postCheckinResponse.Message, GenericCodes.OkText);
                        // Cleared so the next page or post starts from an empty request.
                        AdminCheckinPage.postCheckinModelList = new CheckInUpdate();
                        await App.Navigation.PopAsync();
                    }
                    else if (!string.IsNullOrEmpty(postCheckinResponse.ErrorMessage))
                    {
                        // The request is kept as it is, so a retry resends the same residents with
                        // refreshed page values.
                        await DisplayAlert(AppResource.Alert, postCheckinResponse.ErrorMessage, GenericCodes.OkText);
                    }
                    else
                    {
                        await DisplayAlert(AppResource.Alert, AppResource.CannotCheckinNow, GenericCodes.OkText);
                    }
                }
                else
                {
                    // A non-success status also keeps the request, so the user can correct the
                    // selection and post again.
                    UserDialogs.Instance.HideHud();
                    await DisplayAlert(AppResource.Alert, genericWrapper.DisplayMessage, GenericCodes.OkText);
                }
            }
        }

        /// <summary>
        /// Toggles the participant list. The arrow and label show what the next tap will do, and
        /// the label wording follows the same theme choice as the constructor.
        /// </summary>
        private void ParticipantListHeader_Tapped(object sender, EventArgs e)
        {
            if (ParticipantResidentsList.IsVisible)
            {
                participantHeaderArrow.Source = "ic_arrow_down.png";
                this.participantResidentLabel.Text = (GallaVikPreferences.GetIsSunrise() ? AppResource.ShowOtherNeighborhoods : AppResource.ShowParticipantResidents);
                ParticipantResidentsList.IsVisible = false;
            }
            else
            {
                participantHeaderArrow.Source = "ic_up_arrow.png";
                this.participantResidentLabel.Text = (GallaVikPreferences.GetIsSunrise() ? AppResource.HideOtherNeighborhoods : AppResource.HideParticipantResidents);
                ParticipantResidentsList.IsVisible = true;
            }
        }
    }
}
