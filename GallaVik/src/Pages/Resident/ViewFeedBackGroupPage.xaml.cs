/*
 * Shows a popup that lists the groups the logged-in resident owns, lets the user tick several of
 * them, and removes the ticked groups through the API after the user confirms. OnAppearing clears
 * the selection and starts LoadData, which fetches the resident's groups, keeps only the owned
 * ones sorted by name, and binds them to GroupList. Each tap adds or removes a group id in
 * SelectedGroups and swaps the image on both the visible cell and the bound item. OnDelete sends
 * every selected id in one request; on success it closes the popup and broadcasts "GroupUpdated".
 */
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Controls.UserDialogs.Maui;
using Mopups.Pages;

namespace GallaVik.Pages.Resident;

public partial class DeleteGroups : PopupPage
{
   
    LoginDetailsModel LoginDetails;
    GenericWrapper<List<ResidentUserGroups>> response;

    /// <summary>
    /// Ids of the groups currently ticked. OnAppearing, a successful delete and OnClose each reset
    /// it to an empty list.
    /// </summary>
    List<int> SelectedGroups;
    private ObservableCollection<ResidentUserGroups> _groups;
    public event PropertyChangedEventHandler PropertyChanged;
    public ObservableCollection<ResidentUserGroups> Groups
    {
        get => _groups;
        set
        {
            _groups = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Groups)));
        }
    }

    GenericWrapper<object> deleteResponse = new GenericWrapper<object>();

    public DeleteGroups()
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        try
        {
            Mopups.Services.MopupService.Instance.PopAsync(true);
        }
        catch (Exception)
        {

        }
        // Returning true stops the default back handling, so the popup is closed only through
        // MopupService.
        return true;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The selection is reset before each load, so ids left over from an earlier showing cannot
        // be sent in a later delete.
        SelectedGroups = new List<int>();
        LoadData();
    }

    async void LoadData()
    {
        try
        {
            UserDialogs.Instance.ShowLoading();

            HeaderModel headerModel = GenricHeaderSetting.SetHeader();
            LoginDetails = GallaVikPreferences.GetLoginDetails();
            string url = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentUserGroups;

            response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<ResidentUserGroups>>>(new Get_API_Url().GetResidentUserGroups(url, LoginDetails.UserId, LoginDetails.FacilityId), true, headerModel, response);
            if (response.StatusCode == GenericCodes.Success)
            {
                // The list keeps only groups where IsOwner is true, ordered by Name, so groups the
                // user merely belongs to are never offered for deletion.
                Groups = new ObservableCollection<ResidentUserGroups>(response.Result.Where(x=>x.IsOwner).OrderBy(x=>x.Name));
                foreach (var item in Groups)
                {
                    // Every listed group starts with the unchecked image, which matches the empty
                    // SelectedGroups.
                    item.URL = "orange_unchecked.png"; 
                }
                GroupList.BindingContext = this;
                GroupList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Groups"); 
                UserDialogs.Instance.HideHud();
            }
            else
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
            }

        }
        catch (Exception ex)
        {
            UserDialogs.Instance.HideHud();
            await DisplayAlert(AppResource.Alert, ex.Message, GenericCodes.OkText);
        }

    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // Walks from the tapped image up three parents to its ViewCell, then into the cell's first
        // nested StackLayout and takes its first child. This depends on the exact layout of the
        // cell template.
        var image = (((((sender as Image).Parent.Parent.Parent) as ViewCell).View as StackLayout).Children[0] as StackLayout).Children[0] as Image;
        // The tap parameter carries the group's Id as an int.
        var id = (int)((e as TappedEventArgs).Parameter);
        if (SelectedGroups.Contains(id))
        {

            SelectedGroups.Remove(id);
            image.Source = "orange_unchecked.png";
            // The bound item's URL is changed as well as the visible image, so the shown state and
            // the item's URL stay the same.
            Groups.Where(x => x.Id == id).FirstOrDefault().URL = "orange_unchecked.png";
        }
        else
        {
            SelectedGroups.Add(id);
            image.Source = "orange_checked.png";
            Groups.Where(x => x.Id == id).FirstOrDefault().URL = "orange_checked.png";
        }
    }


    private async void OnDelete(object sender, EventArgs e)
    {
        if (SelectedGroups.Any())
        {
            if (await UserDialogs.Instance.ConfirmAsync(new Controls.UserDialogs.Maui.ConfirmConfig { Message = AppResource.DeleteGroupWarning, OkText = AppResource.Delete, CancelText = AppResource.Cancel }))
            {
                UserDialogs.Instance.ShowLoading();
                HeaderModel headerModel = GenricHeaderSetting.SetHeader();
                string url = GallaVikPreferences.GetBaseUrl() + Domain.RemoveResidentUserGroup;
                // Ids are joined with commas into one request value; for example, a selection of 3
                // and 7 becomes "3,7".
                string groupIds = string.Join(",", SelectedGroups);

                deleteResponse = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<object>>(new Get_API_Url().RemoveResidentUserGroups(url, groupIds), true, headerModel, deleteResponse);
                if (deleteResponse.StatusCode == GenericCodes.Success)
                {
                    UserDialogs.Instance.HideHud();
                    // The selection is cleared before the popup closes.
                    SelectedGroups = new List<int>();
                    await DisplayAlert(AppResource.Alert, AppResource.GroupDeletedSuccessfully, GenericCodes.OkText);
                    await Mopups.Services.MopupService.Instance.PopAsync(true);
                    // The message is sent only after the popup has been popped, using the App
                    // instance as sender, so listeners can refresh their group lists.
                    MessagingCenter.Send((App)Application.Current, "GroupUpdated");
                }
                else
                {
                    UserDialogs.Instance.HideHud();
                    await DisplayAlert(AppResource.Alert, (deleteResponse.DisplayMessage), GenericCodes.OkText);
                }
            }

        }
        else
        {
            // With nothing selected, no request is made and the user is asked to pick a group.
            await DisplayAlert(AppResource.Error, AppResource.SelectGroupToDelete, GenericCodes.OkText);
        }
    }


    private async void OnClose(object sender, EventArgs e)
    {
        SelectedGroups = new List<int>();
        await Mopups.Services.MopupService.Instance.PopAsync(true);
    }
}
