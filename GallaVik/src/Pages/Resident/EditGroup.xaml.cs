/*
 * A popup where the signed-in resident picks one of the groups they own, edits its members and
 * saves the new member list. Each time it appears, it clears the selection state and loads the
 * owned groups. Tapping a group fetches the division's resident directory, checks the current
 * members and swaps the choose section for the edit section. Resident taps toggle ids in
 * SelectedResidents. Update posts the group id with that list, closes the popup and sends
 * "GroupUpdated".
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using GallaVik.ResponseModel;
using GallaVik.Model;
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using Newtonsoft.Json;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Pages;

namespace GallaVik.Pages.Resident;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EditGroup : PopupPage
{

    /// <summary>
    /// Declared with new, so it hides the inherited event. The Groups and Residents setters raise
    /// this one after replacing their backing collection.
    /// </summary>
    public new event PropertyChangedEventHandler PropertyChanged;
    public ObservableCollection<ResidentUserGroups> Groups
    {
        get => _groups;
        set
        {
            _groups = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Groups)));
            }
        }
    }
    public ObservableCollection<Residents> Residents
    {
        get => _residents;
        set
        {
            _residents = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Residents)));
            }
        }
    }
    LoginDetailsModel LoginDetails;
    GenericWrapper<List<ResidentUserGroups>> response;
    int SelectedGroup;
    GenericWrapper<CreateGroupResponseModel> updateGroupResponse;
    GenericWrapper<List<Residents>> residentsResponse;
    List<int> SelectedResidents;
    ObservableCollection<ResidentUserGroups> _groups;
    ObservableCollection<Residents> _residents;
    public EditGroup()
	{
		InitializeComponent();
	}
    protected override bool OnBackButtonPressed()
    {
        try
        {
            Mopups.Services.MopupService.Instance.PopAsync(true);
        }
        catch (Exception ex)
        {
        }
        // Returning true consumes the back press, so the default handling never runs. The
        // popup is closed instead.
        return true;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Reset on every appearance so that choices from an earlier showing do not carry over. A
        // SelectedGroup of -1 means no group is chosen yet.
        SelectedResidents = new List<int>();
        SelectedGroup = -1;
        LoadData();
    }
    private async void LoadData()
    {
        try
        {
            UserDialogs.Instance.ShowLoading();
            var Header = GenricHeaderSetting.SetHeader();
            LoginDetails = GallaVikPreferences.GetLoginDetails();
            var residentURl = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentUserGroups;
            response = await RestApi.Instance.GetWithGenericWrapper(new Get_API_Url().GetResidentUserGroups(residentURl, LoginDetails.UserId, LoginDetails.FacilityId), true, Header, response);
            if (response.StatusCode == GenericCodes.Success)
            {
                // Only groups where the user is the owner are offered, sorted by name.
                Groups = new ObservableCollection<ResidentUserGroups>(response.Result.Where(x  => x.IsOwner == true).OrderBy(x => x.Name));
                GroupList.BindingContext = this;
                // The binding path is the string "Groups", read from this page as the binding
                // context.
                GroupList.SetBinding(ListView.ItemsSourceProperty, "Groups");
                UserDialogs.Instance.HideHud();
            }
            else
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
            }
        }
        catch
        {
            // Any exception only hides the loading indicator, and no alert is shown.
            UserDialogs.Instance.HideHud();
        }
    }

    /// <summary>
    /// The argument holds the tapped group's current member ids. Each member found in the directory
    /// is also added to the SelectedResidents field, so the field starts as the existing
    /// membership. For example, members [3,7] with a directory of 3, 5 and 7 gives 3 and 7 checked
    /// and SelectedResidents = [3,7].
    /// </summary>
    private async Task GetAllResidentsUsers(List<int> selectedResidents)
    {
        UserDialogs.Instance.ShowLoading();
        var Header = GenricHeaderSetting.SetHeader();
        var residentURl = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentsDirectory;
        residentsResponse = await RestApi.Instance.GetWithGenericWrapper(new Get_API_Url().GetResidentDirectory(residentURl, LoginDetails.DivisionId), true, Header, residentsResponse);
        if (residentsResponse.StatusCode == GenericCodes.Success)
        {
            Residents = new ObservableCollection<Residents>(residentsResponse.Result);
            // Drops the signed-in resident so they cannot be toggled. If that resident is absent,
            // FirstOrDefault gives null and Remove just returns false.
            Residents.Remove(Residents.ToList().Where(x => x.Id == LoginDetails.ResidentId).FirstOrDefault());
            foreach (var resident in Residents)
            {
                if (selectedResidents.Contains(resident.Id))
                {
                    resident.URL = "orange_checked.png";
                    SelectedResidents.Add(resident.Id);
                }
                else
                {
                    resident.URL = "orange_unchecked.png";
                }
            }
            // The filter runs after the check loop, so ids of members without a resident user stay
            // in SelectedResidents even though they are not listed. If no resident has a user, the
            // list is not bound at all.
            if (Residents.Where(x => x.IsResidentUserExists == true).Count() > 0)
            {
                ResidentList.BindingContext = this;
                // The new collection holds the same resident objects, so the URL values set above
                // carry over.
                Residents = new ObservableCollection<Residents>(Residents.Where(x => x.IsResidentUserExists == true).OrderBy(x => x.Name));
                ResidentList.SetBinding(ListView.ItemsSourceProperty, "Residents");
            }
            UserDialogs.Instance.HideHud();
        }
        else
        {
            UserDialogs.Instance.HideHud();
            await DisplayAlert(AppResource.Alert, residentsResponse.DisplayMessage, GenericCodes.OkText);
        }
    }

    private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // The parameter is the group object bound to the tapped row.
        var selectedGroup = ((e as TappedEventArgs).Parameter as ResidentUserGroups);
        SelectedGroup = selectedGroup.Id;
        await GetAllResidentsUsers(selectedGroup.Residents);
        chooseSection.IsVisible = false;
        editResidentsSection.IsVisible = true;
    }

    private void SelectResidents(object sender, EventArgs e)
    {
        // Climbs three parents from the tapped image to its ViewCell, then takes the first child
        // of the first child. This depends on the exact item template nesting, and any change to
        // it breaks these casts.
        Image checkIcon = (((((sender as Image).Parent.Parent.Parent as ViewCell).View as StackLayout).Children[0] as StackLayout).Children[0] as Image);
        var id = (int)((e as TappedEventArgs).Parameter);
        if (SelectedResidents.Contains(id))
        {
            SelectedResidents.Remove(id);
            checkIcon.Source = "orange_unchecked.png";
            // Keeps the model's URL in step with the image just swapped.
            Residents.Where(x => x.Id == id).FirstOrDefault().URL = "orange_unchecked.png";
        }
        else
        {
            SelectedResidents.Add(id);
            checkIcon.Source = "orange_checked.png";
            Residents.Where(x => x.Id == id).FirstOrDefault().URL = "orange_checked.png";
        }
    }
    private async void Update(object sender, EventArgs e)
    {
        // Needs at least two selected residents. A single selection is rejected with the
        // create-group message.
        if (SelectedResidents.Count() > 1)
        {
            UserDialogs.Instance.ShowLoading();
            var url = GallaVikPreferences.GetBaseUrl() + Domain.UpdateResidentUserGroupResidents;
            var postObj = new CreateGroupPostRequestModel()
            {
                Id = SelectedGroup,
                Residents = SelectedResidents
            };
            updateGroupResponse = await RestApi.Instance.PostWithGenericWrapper(url, true, Helpers.GenricHeaderSetting.SetHeader(), JsonConvert.SerializeObject(postObj), updateGroupResponse);
            if (updateGroupResponse.StatusCode == GenericCodes.Success)
            {
                // Cleared only on success, so a failed post keeps the selection for a retry.
                SelectedResidents = new List<int>();
                await DisplayAlert(AppResource.Alert, AppResource.GroupUpdatedSuccessfully, GenericCodes.OkText);
                await Mopups.Services.MopupService.Instance.PopAsync(true);
                UserDialogs.Instance.HideHud();
                // Sent after the popup closes so that subscribers can reload their group data.
                MessagingCenter.Send<App>((App)Application.Current, "GroupUpdated");
            }
            else
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, updateGroupResponse.DisplayMessage, GenericCodes.OkText);
            }
        }
        else
        {
            await DisplayAlert(AppResource.Error, AppResource.SelectResidentToCreateGroup, GenericCodes.OkText);
        }
    }
    private async void OnClose(object sender, EventArgs e)
    {
        // SelectedResidents is not cleared here. OnAppearing resets it on the next showing.
        SelectedGroup = -1;
        await Mopups.Services.MopupService.Instance.PopAsync(true);
    }
}
