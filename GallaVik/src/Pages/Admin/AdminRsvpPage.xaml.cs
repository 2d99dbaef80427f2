/*
 * Shows an admin the RSVP screen for one activity. It fetches the activity's residents, other
 * residents and participant residents, and groups them by division name into two lists. Residents
 * the server already reports as RSVPed are marked as selected. Those preloaded picks are copied
 * into the static postCheckinModelList: activity and other residents go into ParentResidents, and
 * participant residents go into SharedResidents, grouped by DivisionId. The select-all checkbox
 * rewrites ParentResidents from the activity list. On submit, already-RSVPed residents are
 * stripped out and the rest are posted; after a success the shared model is reset and the page is
 * popped.
 */
using GallaVik.ApiHandler;
using CommunityToolkit.Maui.Views;
using Controls.UserDialogs.Maui;
using GallaVik.Helpers;
using GallaVik.Model;
using Newtonsoft.Json;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Languages = GallaVik.AppResource;

namespace GallaVik.Pages.Admin;

public partial class AdminRsvpPage : ContentPage
{
    /// <summary>
    /// Full GET endpoint for the admin RSVP data, built once in the constructor from the stored
    /// base URL and the admin RSVP path; posting builds its own URL instead.
    /// </summary>
    private string _baseUrl;

    /// <summary>
    /// Last server reply and its Result; model.SelectedResidents holds the residents the server
    /// already lists as RSVPed, and Button_Clicked relies on it to leave those out of the post.
    /// </summary>
    GenericWrapper<ActivityCheckInModel> response;
    ActivityCheckInModel model;
    /// <summary>
    /// Static, so every instance of this page shares it. The constructor and a successful post both
    /// replace it with a new CheckInUpdate, so picks from an earlier page don't carry over. It is
    /// serialized whole as the POST body.
    /// </summary>
    public static CheckInUpdate postCheckinModelList;
    /// <summary>
    /// Only its year, month and day are used, to form CheckInTime on submit.
    /// </summary>
    public DateTime FromTime;

    /// <summary>
    /// Flat list behind ActivityResidentsList, holding activity and other residents with IsParent
    /// true; stays null when the server returns neither, which chkAll_CheckedChanged checks for.
    /// </summary>
    private List<Participants> activityResidentList;
    /// <summary>
    /// Flat list behind ParticipantResidentsList, all entries with IsParent false; null when there
    /// are no participant residents.
    /// </summary>
    private List<Participants> participantList;
    public bool IsEditMode = false;
    private int ActivityId;

    /// <summary>
    /// checkInDate goes as given into the GET URL, while fromTime supplies the date that is posted
    /// back.
    /// </summary>
    public AdminRsvpPage(int activityId, string checkInDate, DateTime fromTime, bool edit = false)
    {

        Title = Languages.RSVP;
        IsEditMode = edit;
        _baseUrl = Helpers.GallaVikPreferences.GetBaseUrl() + GallaVik.Helpers.Domain.GetAdminRsvp;
        InitializeComponent();
        chkAll.Color = Color.FromArgb(Constant.BaseColor);
        FromTime = fromTime;

        // Reset before loading, since GetCheckin appends the preloaded RSVPs into this shared
        // model.
        postCheckinModelList = new CheckInUpdate();

        ActivityId = activityId;
        // GetCheckin is async void and not awaited. Its await on Task.Yield hands control back
        // here, so the rest of the constructor runs before the request is sent, and the lists are
        // filled later.
        GetCheckin(activityId, checkInDate);
        // The wording depends on the GetIsSunrise preference; ParticipantListHeader_Tapped
        // switches between the same pairs of texts.
        participantResidentLabel.Text = GallaVikPreferences.GetIsSunrise() ? Languages.ShowOtherNeighborhoods : Languages.ShowParticipantResidents;

        if (Constant.IsSunriseFamilyOrAdmin)
        {
            btnRsvp.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
            participantContainer.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
            lblResidentTitle.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
        }
        else
        {
            btnRsvp.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
            participantContainer.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
            lblResidentTitle.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
        }
    }

    /// <summary>
    /// Returning true marks the back press as handled, so only the PopAsync here closes the page;
    /// an exception thrown while starting it is ignored.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        try
        {
            Navigation.PopAsync();
        }
        catch (Exception)
        {

        }
        return true;

    }
    /// <summary>
    /// Loads the RSVP data for one activity and check-in date, builds both lists and the preloaded
    /// selections. On a non-success status it shows the server's message. Any exception is
    /// swallowed, and the loading dialog is hidden after the try block in every case.
    /// </summary>
    public async void GetCheckin(int activityId, string checkInDate)
    {
        try
        {
            HeaderModel header = GenricHeaderSetting.SetHeader();
            await Task.Yield();
            UserDialogs.Instance.ShowLoading(Languages.Loading, MaskType.Black);

            response = new GenericWrapper<ActivityCheckInModel>();
            response = await ApiHandler.RestApi.Instance.GetWithGenericWrapper<GenericWrapper<ActivityCheckInModel>>(new ApiHandler.Get_API_Url().GetRsvpForAdmin(_baseUrl, activityId, checkInDate), true, header, response);

            if (response.StatusCode.Equals(GenericCodes.Success))
            {
                int height = 40;
                model = response.Result;
                model.SelectedResidents = new();
                IEnumerable<Grouping<string, Participants>> groupedActivityResidents;
                // The activity list and its buttons are shown only when activity or other
                // residents exist; otherwise both wrappers are hidden and activityResidentList
                // stays null.
                if (model.ActivityResidents.Any() || model.OtherResidents.Any())
                {
                    activityResidentList = new();
                    if (model.ActivityResidents.Any())
                    {
                        // Residents flagged IsRSVP are recorded as selected first, so the
                        // following loop can mark their rows IsSelected.
                        foreach (var resident in model.ActivityResidents.Where(x => x.IsRSVP).ToList())
                        {
                            model.SelectedResidents.Add(new ActivityCheckIn() { ActivityId = ActivityId, ResidentId = resident.Id, Name = resident.Name });
                        }
                        // The heading is GroupResidents only when other residents also exist,
                        // setting this group apart from the Others group; otherwise the single
                        // group is ActivityResidents.
                        string divisionName = model.OtherResidents.Any() ? Languages.GroupResidents : Languages.ActivityResidents;
                        foreach (var item in model.ActivityResidents)
                        {
                            var selectedance = model.SelectedResidents?.FirstOrDefault(x => x.ResidentId == item.Id);

                            activityResidentList.Add(
                                new()
                                {
                                    DivisionId = item.DivisionId,
                                    IsParent = true,
                                    Id = item.Id,
                                    Name = item.Name,
                                    DivisionName = divisionName,
                                    IsSelected = selectedance != null,
                                    LevelId = selectedance?.LevelId
                                }
                                );
                        }
                    }

                    if (model.OtherResidents.Any())
                    {
                        foreach (var resident in model.OtherResidents.Where(x => x.IsRSVP).ToList())
                        {
                            model.SelectedResidents.Add(new ActivityCheckIn() { ActivityId = ActivityId, ResidentId = resident.Id, Name = resident.Name });
                        }
                        foreach (var item in model.OtherResidents)
                        {
                            var selectedance = model.SelectedResidents?.FirstOrDefault(x => x.ResidentId == item.Id);

                            activityResidentList.Add(
                                new()
                                {
                                    Id = item.Id,
                                    Name = item.Name,
                                    DivisionId = item.DivisionId,
                                    DivisionName = Languages.Others,
                                    IsParent = true,
                                    IsSelected = selectedance != null,
                                    LevelId = selectedance?.LevelId
                                });
                        }
                    }

                    // DivisionName takes at most two values here, so this yields at most two
                    // sections: the activity residents and Others.
                    groupedActivityResidents = from item in activityResidentList
                                               group item by item.DivisionName into itemgroup
                                               select new Grouping<string, Participants>(itemgroup.Key, itemgroup);

                    ActivityResidentsList.ItemsSource = groupedActivityResidents;
                    ActivityResidentsList.HeightRequest = App.ScreenHeight - 100;
                }
                else
                {
                    ActivityResidentWrapper.IsVisible = false;
                    ActivityResidentWrapperButtons.IsVisible = false;
                }
                if (model.ParticipantResidents.Any())
                {
                    participantList = new();
                    foreach (var item in model.ParticipantResidents)
                    {
                        // Same two passes as above: record the RSVPed residents, then build rows
                        // that can look them up.
                        foreach (var resident in item.Residents.Where(x => x.IsRSVP).ToList())
                        {
                            model.SelectedResidents.Add(new ActivityCheckIn() { ActivityId = ActivityId, ResidentId = resident.Id, Name = resident.Name });
                        }
                        foreach (var resident in item.Residents)
                        {
                            var selectedance = model.SelectedResidents?.FirstOrDefault(x => x.ResidentId == resident.Id);

                            // Participant rows keep their own division id and name and are marked
                            // IsParent false, which later routes them into SharedResidents.
                            participantList.Add(
                                new()
                                {
                                    Id = resident.Id,
                                    Name = resident.Name,
                                    DivisionId = item.DivisionId,
                                    DivisionName = item.DivisionName,
                                    IsParent = false,
                                    IsSelected = selectedance != null,
                                    LevelId = selectedance?.LevelId
                                });
                        }
                    }


                    groupedActivityResidents = from item in participantList
                                               group item by item.DivisionName into itemgroup
                                               select new Grouping<string, Participants>(itemgroup.Key, itemgroup);

                    // Each row counts as 40. With 3 residents, 120 is within 300, so the list asks
                    // for 220. With 10 residents, 400 exceeds 300, so the height is capped at 300.
                    ParticipantResidentsList.HeightRequest = participantList.Count * height <= 300 ? participantList.Count * height + 100 : 300;

                    ParticipantResidentsList.ItemsSource = groupedActivityResidents;
                }
                else
                {
                    ParticipantResidentWrapper.IsVisible = false;
                }
                if (model.SelectedResidents != null && model.SelectedResidents.Any())
                {
                    // Copies every preloaded RSVP into the post model. Ids found in
                    // activityResidentList go into ParentResidents, and ids found only among
                    // participants go into SharedResidents.
                    foreach (var item in model.SelectedResidents.Where(x => x.ResidentId > 0))
                    {
                        int id = item.ResidentId;
                        var add = participantList?.FirstOrDefault(x => x.Id == id);

                        if ((activityResidentList != null && activityResidentList.Select(x => x.Id).Contains(id)) || (participantList != null && participantList.Select(x => x.Id).Contains(id) && add != null && add.IsParent))
                        {
                            postCheckinModelList.ParentResidents.Add(new ParentActivityCheckIn()
                            {

                                LevelId = model.SelectedResidents.FirstOrDefault(x => x.ResidentId == id).LevelId,
                                ResidentId = id,
                                Name = item.Name,
                            });
                        }
                        else if (participantList != null)
                        {
                            if (participantList.Select(x => x.Id).Contains(id))
                            {
                                var participant = participantList.FirstOrDefault(x => x.Id == id);
                                // Participants are bucketed by DivisionId: the first one from a
                                // division creates a SharedActivityCheckIn, and later ones from
                                // that division are appended to it. Two residents from one
                                // division and one from another yield two entries, holding two and
                                // one residents.
                                if (postCheckinModelList.SharedResidents.Select(x => x.DivisionId).Contains(participant.DivisionId))
                                {
                                    postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == participant.DivisionId).SharedResidents.Add(new ParentActivityCheckIn()
                                    {

                                        LevelId = participant.LevelId,
                                        ResidentId = participant.Id,
                                        Name = participant.Name,
                                    });
                                }
                                else
                                {
                                    postCheckinModelList.SharedResidents.Add(new SharedActivityCheckIn()
                                    {
                                        DivisionId = participant.DivisionId,
                                        SharedResidents = new() { new ParentActivityCheckIn()
                                        {
                                            LevelId = participant.LevelId,
                                            ResidentId = participant.Id,
                                            Name = participant.Name,
                                        }}
                                    });
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // The loading overlay is hidden before the alert is shown.
                UserDialogs.Instance.HideHud();
                await DisplayAlert(Languages.Alert, response.DisplayMessage, GenericCodes.OkText);
            }
        }
        catch (Exception)
        {
        }
        UserDialogs.Instance.HideHud();
    }
    private async void Button_Clicked(object sender, EventArgs e)
    {
        // First check: nothing is picked in either collection.
        if (!postCheckinModelList.ParentResidents.Any() && !postCheckinModelList.SharedResidents.Any())
        {
            await DisplayAlert(Languages.Alert, Languages.SelectResidentToRsvp, Languages.OK);
            return;
        }
        // Ids the server already reported as RSVPed are removed from both collections, so only new
        // picks are posted. If residents 4 and 7 are in ParentResidents and 4 was preloaded, only
        // 7 remains.
        var selectedIds = model.SelectedResidents.Select(x => x.ResidentId).ToList();
        foreach (var id in selectedIds)
        {
            var checkin = postCheckinModelList.ParentResidents.Where(x => x.ResidentId == id).FirstOrDefault();
            if (checkin != null)
            {
                postCheckinModelList.ParentResidents.Remove(checkin);
            }
        }
        // Iterates over a copy of the outer list. Only the inner lists change, so a division entry
        // stays even when its residents are all removed.
        var sharedList = postCheckinModelList.SharedResidents.ToList();

        foreach (var id in selectedIds)
        {
            foreach (var item in sharedList)
            {
                var checkin = item.SharedResidents.Where(x => x.ResidentId == id).FirstOrDefault();
                if (checkin != null)
                {
                    item.SharedResidents.Remove(checkin);
                }
            }
        }

        // This second check counts inner residents, because emptied division entries are still in
        // SharedResidents.
        if (!postCheckinModelList.ParentResidents.Any() && !postCheckinModelList.SharedResidents.Any(x => x.SharedResidents.Any()))
        {
            await DisplayAlert(Languages.Alert, Languages.SelectResidentToRsvp, Languages.OK);
            return;
        }
        HeaderModel header = GenricHeaderSetting.SetHeader();

        string url = Helpers.GallaVikPreferences.GetBaseUrl() + GallaVik.Helpers.Domain.PostAdminRsvp;
        postCheckinModelList.ActivityId = ActivityId;
        // Year, month and day are joined with hyphens without zero-padding, so the fifth day of
        // the third month ends in "-3-5".
        postCheckinModelList.CheckInTime = FromTime.Year + "-" + FromTime.Month + "-" + FromTime.Day;
        UserDialogs.Instance.ShowLoading(Languages.Loading, MaskType.Black);
        var response = new GenericWrapper<PostCheckinResponseModel>();
        // The whole static model is serialized with Newtonsoft.Json and sent as the body.
        response = await ApiHandler.RestApi.Instance.PostCheckin<GenericWrapper<PostCheckinResponseModel>>(url, true, header, JsonConvert.SerializeObject(postCheckinModelList), response);

        if (response.StatusCode.Equals(GenericCodes.Success))
        {

            var resp = response.Result;
            UserDialogs.Instance.HideHud();
            // Falls back to a local success text when the server sends no message.
            if (string.IsNullOrEmpty(resp.Message))
            {
                resp.Message = Languages.RsvpSuccessful;
            }
            await DisplayAlert(Languages.Alert, resp.Message, GallaVik.Helpers.GenericCodes.OkText);
            // Cleared before leaving, so the next page instance starts from an empty model.
            postCheckinModelList = new CheckInUpdate();
            await App.Navigation.PopAsync();
        }
        else
        {
            UserDialogs.Instance.HideHud();
            await DisplayAlert(Languages.Alert, response.DisplayMessage, GenericCodes.OkText);
        }
    }

    /// <summary>
    /// Toggles the participant list together with its arrow icon and the show/hide label, whose
    /// wording again follows GetIsSunrise.
    /// </summary>
    private void ParticipantListHeader_Tapped(object sender, EventArgs e)
    {
        if (ParticipantResidentsList.IsVisible)
        {
            participantHeaderArrow.Source = "ic_arrow_down.png";
            participantResidentLabel.Text = GallaVikPreferences.GetIsSunrise() ? Languages.ShowOtherNeighborhoods : Languages.ShowParticipantResidents;
            ParticipantResidentsList.IsVisible = false;
        }
        else
        {
            participantHeaderArrow.Source = "ic_up_arrow.png";
            participantResidentLabel.Text = GallaVikPreferences.GetIsSunrise() ? Languages.HideOtherNeighborhoods : Languages.HideParticipantResidents;
            ParticipantResidentsList.IsVisible = true;
        }
    }

    private void AllCheckbox_Tapped(object sender, EventArgs e)
    {
        // Flipping IsChecked raises CheckedChanged, so tapping the label runs
        // chkAll_CheckedChanged.
        chkAll.IsChecked = !chkAll.IsChecked;
    }

    private void chkAll_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // There is nothing to select before the activity list is built, or when the server
        // returned no activity or other residents.
        if (activityResidentList == null)
        {
            return;
        }
        if (e.Value)
        {
            // Checking replaces ParentResidents with every activity and other resident, with
            // LevelId null, discarding the preloaded entries and their LevelId. SharedResidents is
            // left untouched.
            postCheckinModelList.ParentResidents = new();
            foreach (var item in activityResidentList)
            {
                item.IsSelected = true;
                postCheckinModelList.ParentResidents.Add(new ParentActivityCheckIn()
                {
                    ResidentId = item.Id,
                    LevelId = null,
                    Name = item.Name
                });

            }
        }
        else
        {
            // Unchecking clears ParentResidents entirely, including the preloaded RSVPs, and
            // deselects every row.
            postCheckinModelList.ParentResidents = new();
            foreach (var item in activityResidentList)
            {
                item.IsSelected = false;
            }
        }
        RebindDataSource();
    }
    /// <summary>
    /// Rebuilds the grouping the same way GetCheckin does and reassigns ItemsSource, so the list
    /// shows the changed IsSelected values.
    /// </summary>
    private void RebindDataSource()
    {
        var groupedActivityResidents = from item in activityResidentList
                                       group item by item.DivisionName into itemgroup
                                       select new Grouping<string, Participants>(itemgroup.Key, itemgroup);
        ActivityResidentsList.ItemsSource = groupedActivityResidents;
    }
}
