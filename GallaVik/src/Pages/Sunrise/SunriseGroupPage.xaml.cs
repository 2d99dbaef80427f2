using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Pages;
using Mopups.Services;
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.Pages.Resident;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GallaVik.Pages.Sunrise;

/// <summary>
/// "Groups" tab of the resident messaging hub: the groups the signed-in resident belongs to.
/// Tapping a group opens its chat, tapping its member count lists the members, and Manage Groups
/// opens the create / edit / rename / leave / delete popups.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SunriseGroupPage : ContentPage
{
    LoginDetailsModel LoginDetails;
    GenericWrapper<List<ResidentUserGroups>> response;
    List<ResidentUserGroups> Groups = new List<ResidentUserGroups>();

    public SunriseGroupPage()
    {
        Title = AppResource.Groups;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The popups send "GroupUpdated" after a change; listening only while shown keeps closed
        // hubs from reloading.
        MessagingCenter.Subscribe<App>(this, "GroupUpdated", (sender) =>
        {
            LoadData();
        });
        // Loads on every appearance too, so unread marks clear after coming back from a chat.
        LoadData();
    }

    protected override void OnDisappearing()
    {
        MessagingCenter.Unsubscribe<App>(this, "GroupUpdated");
        base.OnDisappearing();
    }

    private async void LoadData()
    {
        try
        {
            UserDialogs.Instance.ShowLoading();
            var header = GenricHeaderSetting.SetHeader();
            LoginDetails = GallaVikPreferences.GetLoginDetails();
            var url = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentUserGroups;
            response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<ResidentUserGroups>>>(new Get_API_Url().GetResidentUserGroups(url, LoginDetails.UserId, LoginDetails.FacilityId), true, header, response);
            if (response.StatusCode == GenericCodes.Success)
            {
                Groups = response.Result.OrderBy(x => x.Name).ToList();
                foreach (var group in Groups)
                {
                    // Groups with unread messages are shown in bold.
                    group.FontAttribute = group.UnreadCount > 0 ? FontAttributes.Bold : FontAttributes.None;
                }
                ShowGroups();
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
            UserDialogs.Instance.HideHud();
        }
    }

    /// <summary>
    /// Shows the groups whose name contains the search text (case-insensitive), or all of them
    /// when it is empty.
    /// </summary>
    private void ShowGroups()
    {
        var search = searchEntry.Text?.ToLower() ?? string.Empty;
        groupListView.ClearValue(ListView.ItemsSourceProperty);
        groupListView.ItemsSource = search.Length > 0
            ? Groups.Where(x => x.Name.ToLower().Contains(search)).ToList()
            : Groups;
    }

    void Group_TextChangedEvent(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        try
        {
            ShowGroups();
        }
        catch (Exception ex)
        {
        }
    }

    private async void OpenGroupChat_Tapped(object sender, EventArgs e)
    {
        var group = (e as TappedEventArgs).Parameter as ResidentUserGroups;
        await Navigation.PushAsync(new SunriseGroupMessagePage(group));
    }

    private void GroupMembers_Tapped(object sender, EventArgs e)
    {
        OpenPopup(new SunriseGroupDetail((e as TappedEventArgs).Parameter as ResidentUserGroups));
    }

    private void ManageGroups_Clicked(object sender, EventArgs e)
    {
        UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
            .SetTitle(AppResource.ManageGroups)
            .Add(AppResource.CreateGroup, () => OpenPopup(new SelectResidents()))
            .Add(AppResource.EditResidents, () => OpenPopup(new EditGroup()))
            .Add(AppResource.Rename, () => OpenPopup(new RenameGroup()))
            .Add(AppResource.Leave, () => OpenPopup(new ExitGroup()))
            .Add(AppResource.Delete, () => OpenPopup(new DeleteGroups())));
    }

    private async void OpenPopup(PopupPage popup)
    {
        await MopupService.Instance.PushAsync(popup);
    }
}
