/*
 * Shows a searchable resident directory page. The constructor starts LoadData, which fetches
 * residents from the API, replaces blank fields with display defaults, stores the list in the
 * Residents field and binds it to the list view sorted by name. The text-changed handler filters
 * that stored list by name or location. Tapping an item either dials its phone number through a
 * platform PhoneCallService or opens a ResidentDescription popup.
 */
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Application = Microsoft.Maui.Controls.Application;

namespace GallaVik.Pages.Resident;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AllResidentDirectory : ContentPage
{
    private string _baseUrl;
    LogOutModel _objLogOutModel;
    private LoginDetailsModel LoginDetails;
    private GenericWrapper<List<Residents>> response = null;

    /// <summary>
    /// Keeps the full unfiltered result from the last successful load, so every search starts from
    /// the same source list.
    /// </summary>
    private List<Residents> Residents = new List<Residents>();

    public AllResidentDirectory()
    {
        Title = AppResource.Directory;
        InitializeComponent();
        // LoadData is async void and not awaited, so the constructor returns while the request is
        // still running.
        LoadData();
    }
    protected override bool OnBackButtonPressed()
    {
        try
        {
            (Application.Current.MainPage as NavigationPage).PopAsync();
        }
        catch (Exception e)
        {
        }

        // Returning true marks the back press as handled, so the page pops itself from the main
        // NavigationPage and the default back handling does not run.
        return true;
    }

    public async void LoadData()
    {
        try
        {
            UserDialogs.Instance.ShowLoading();

            var header = GenricHeaderSetting.SetHeader();
            LoginDetails = GallaVikPreferences.GetLoginDetails();


            var baseurl = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentsDirectory;
            // Admins query with the stored resident-or-division id, and other users with the
            // DivisionId from their login details.
            var residentId = GallaVikPreferences.GetIsAdmin() ? GallaVikPreferences.GetResidentOrDivisionId() : LoginDetails.DivisionId;
            response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<Residents>>>(new Get_API_Url().GetResidentDirectory(baseurl,residentId), true, header, response);

            if (response.StatusCode == GenericCodes.Success)
            {
                Residents = response.Result;

                foreach (var alertItem in Residents)
                {
                    // A resident with an empty ProfilePath gets DomainUrl.Attachment() followed by
                    // "no-image.gif".
                    alertItem.FullProfilePath = DomainUrl.Attachment() + (!string.IsNullOrEmpty(alertItem.ProfilePath) ? alertItem.ProfilePath : "no-image.gif");
                    alertItem.PhoneNumber = !string.IsNullOrEmpty(alertItem.PhoneNumber) ? alertItem.PhoneNumber : AppResource.NA;
                    alertItem.AboutMe = !string.IsNullOrEmpty(alertItem.AboutMe) ? alertItem.AboutMe : AppResource.DescriptionNotAvailable;
                    // Blank locations become " - ", so searching "-" matches every resident
                    // without a location.
                    alertItem.Location = string.IsNullOrEmpty(alertItem.Location) ? " - " : alertItem.Location;
                }
                // Only the bound view is sorted, and the Residents field keeps the server's order.
                ResidentDirectoryListView.ItemsSource = Residents.OrderBy(x => x.Name);
                UserDialogs.Instance.HideHud();

            }

            else
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, response.DisplayMessage,
                                   GenericCodes.OkText);

            }
        }
        catch (Exception ex)
        {
            UserDialogs.Instance.HideHud();
            await DisplayAlert(AppResource.Alert, ex.Message, GenericCodes.OkText);
        }
    }

    void ResidentDirectory_TextChangedEvent(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        try
        {
            // An empty search box restores the full list sorted by name.
            if (e.NewTextValue.Length > 0)
            {

                // The match is a case-insensitive substring on Name or Location, so "ann" matches
                // "Joanne". The results keep server order and are not sorted by name.
                var filterData = Residents.Where(x => x.Name.ToLower().Contains(e.NewTextValue.ToLower()) || x.Location.ToLower().Contains(e.NewTextValue.ToLower())).ToList();

                if (filterData.Count > 0)
                {

                    ResidentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
                    ResidentDirectoryListView.ItemsSource = filterData;
                }
                else
                {
                    // When nothing matches, the items source is cleared and the list shows no
                    // rows.
                    ResidentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
                }
            }
            else
            {
                ResidentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
                ResidentDirectoryListView.ItemsSource = Residents.OrderBy(x => x.Name);
            }
        }
        catch (Exception ex)
        {
        }
    }
    private async void DialNumber_Tapped(object sender, EventArgs e)
    {
        // The resident's phone number arrives as the tap gesture's parameter and is converted to a
        // string.
        var phoneNumber = (e as TappedEventArgs).Parameter.ToString();
        // No call is made for an empty number or for the text "n/a" or "n / a" in any letter case.
        if (!string.IsNullOrEmpty(phoneNumber) && !phoneNumber.ToLower().Equals("n/a") && !phoneNumber.ToLower().Equals("n / a"))
        {
            var dependency = DependencyService.Get<PhoneCallService>();
            await dependency.PhoneNumberCallAsync(phoneNumber);


        }


    }

    private async void Decsription_Tapped(object sender, EventArgs e)
    {

        // The tapped Residents item is passed to the popup, which the Mopups service then pushes
        // over the page.
        var popup = new ResidentDescription((e as TappedEventArgs).Parameter as Residents);
        await Mopups.Services.MopupService.Instance.PushAsync(popup);
    }

}
