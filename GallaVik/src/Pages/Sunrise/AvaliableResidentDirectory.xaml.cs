using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls.Xaml;
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GallaVik.Pages.Sunrise;

/// <summary>
/// "Residents" tab of the resident messaging hub: the residents of the same division who have an
/// app user. Tapping a name opens the r2r chat with that resident; ticking several and pressing
/// Send Message opens one message to all of them.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AvaliableResidentDirectory : ContentPage
{
    LoginDetailsModel LoginDetails;
    GenericWrapper<List<Residents>> response;
    GenericWrapper<List<ResidentsWithUnreadMessage>> unreadResponse;
    List<Residents> Residents = new List<Residents>();
    List<int> SelectedResidents = new List<int>();
    INavigation previousNavigation;
    bool restoreNavigation;

    public AvaliableResidentDirectory()
    {
        Title = AppResource.Residents;
        InitializeComponent();
        LoadData();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Back from a message to several residents: App.Navigation pointed at this tab only so
        // that page could pop itself.
        if (restoreNavigation)
        {
            App.Navigation = previousNavigation;
            restoreNavigation = false;
        }
    }

    private async void LoadData()
    {
        try
        {
            UserDialogs.Instance.ShowLoading();
            var header = GenricHeaderSetting.SetHeader();
            LoginDetails = GallaVikPreferences.GetLoginDetails();
            var url = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentsDirectory;
            response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<Residents>>>(new Get_API_Url().GetResidentDirectory(url, LoginDetails.DivisionId), true, header, response);
            if (response.StatusCode == GenericCodes.Success)
            {
                // Only residents with an app user can read a message, and the signed-in resident
                // does not message themselves.
                Residents = response.Result.Where(x => x.IsResidentUserExists && x.Id != LoginDetails.ResidentId).OrderBy(x => x.Name).ToList();
                // Residents who sent unread messages are shown in bold.
                var module = GallaVikPreferences.GetMessageModules().Where(x => x.Abbreviation.ToLower().Equals("r2r")).FirstOrDefault();
                var unreadUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentsUnreadMessageCount;
                unreadResponse = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<ResidentsWithUnreadMessage>>>(new Get_API_Url().GetResidentsUnreadMessageCount(unreadUrl, LoginDetails.ResidentId, module.Id, LoginDetails.DivisionId), true, header, unreadResponse);
                var unread = unreadResponse.StatusCode == GenericCodes.Success ? unreadResponse.Result.Where(x => x.UnReadMessages > 0).Select(x => x.ResidentId).ToList() : new List<int>();
                foreach (var resident in Residents)
                {
                    resident.URL = "orange_unchecked.png";
                    resident.Location = string.IsNullOrEmpty(resident.Location) ? " - " : resident.Location;
                    resident.HasUnreadMessage = unread.Contains(resident.Id);
                    resident.FontAttribute = resident.HasUnreadMessage ? FontAttributes.Bold : FontAttributes.None;
                }
                ShowResidents();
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
    /// Shows the residents matching the search box (name or location, case-insensitive), or all
    /// of them when it is empty.
    /// </summary>
    private void ShowResidents()
    {
        var search = searchEntry.Text?.ToLower() ?? string.Empty;
        residentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
        residentDirectoryListView.ItemsSource = search.Length > 0
            ? Residents.Where(x => x.Name.ToLower().Contains(search) || x.Location.ToLower().Contains(search)).ToList()
            : Residents;
    }

    void Resident_TextChangedEvent(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        try
        {
            ShowResidents();
        }
        catch (Exception ex)
        {
        }
    }

    private async void OpenChat_Tapped(object sender, EventArgs e)
    {
        var resident = (e as TappedEventArgs).Parameter as Residents;
        // The chat marks the messages read, so the bold mark goes now.
        resident.HasUnreadMessage = false;
        resident.FontAttribute = FontAttributes.None;
        ShowResidents();
        // The chat sits on this tab's stack, so back returns here rather than to Home.
        await Navigation.PushAsync(new SmileStaffDirectory(null, resident, false, true));
    }

    private void SelectResident_Tapped(object sender, EventArgs e)
    {
        var image = sender as Image;
        var id = (int)((e as TappedEventArgs).Parameter);
        var resident = Residents.Where(x => x.Id == id).FirstOrDefault();
        if (SelectedResidents.Contains(id))
        {
            SelectedResidents.Remove(id);
            image.Source = "orange_unchecked.png";
            // The model keeps the state too, so a row rebuilt by a search shows it.
            resident.URL = "orange_unchecked.png";
        }
        else
        {
            SelectedResidents.Add(id);
            image.Source = "orange_checked.png";
            resident.URL = "orange_checked.png";
        }
        sendMessageToMulipleButton.IsVisible = SelectedResidents.Any();
    }

    private async void SendMessageToMultiple_Clicked(object sender, EventArgs e)
    {
        var selected = Residents.Where(x => SelectedResidents.Contains(x.Id)).ToList();
        var tokens = selected.Where(x => x.MobileTokens != null).SelectMany(x => x.MobileTokens).ToList();
        var page = new SmileStaffDirectory(null, null, false, false, selected.Select(x => x.Id).ToList(), tokens);

        SelectedResidents.Clear();
        foreach (var resident in Residents)
        {
            resident.URL = "orange_unchecked.png";
        }
        sendMessageToMulipleButton.IsVisible = false;
        ShowResidents();

        // After sending, that page pops itself through App.Navigation, so it points at this tab's
        // stack until this page shows again.
        previousNavigation = App.Navigation;
        restoreNavigation = true;
        App.Navigation = Navigation;
        await Navigation.PushAsync(page);
    }
}
