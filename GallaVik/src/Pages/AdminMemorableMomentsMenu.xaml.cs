/*
 * An admin flyout page that loads the residents available for messaging from the API, lists them
 * by name in the flyout with a text filter, and opens a MemorableMomentTabbed detail page for the
 * first resident returned. The constructor resets the static selection state, starts the load
 * without waiting, and adds help, dashboard and navigation toolbar items. The navigation item
 * opens a popup menu for profile, password or logout, anchored to a view taken from the detail
 * page's fourth tab. The public static fields outlive each page instance.
 */
using GallaVik.CustomeRenders;
using GallaVik.DependancyService;
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using Controls.UserDialogs.Maui;

namespace GallaVik.Pages;

public partial class AdminMemorableMomentsMenu : FlyoutPage
{
    /// <summary>
    /// Set only by a successful, non-empty load and never cleared here, so it keeps the previous
    /// instance's list if a later load fails or returns nothing.
    /// </summary>
    public static List<ResidentByCommunication> ResidentList = new List<ResidentByCommunication>();
    private string _baseUrl;
    public static View oldItem = null;
    /// <summary>
    /// Stays -1 until LoadData picks the first returned resident's Id.
    /// </summary>
    public static int SelectedResidentId;
    public static bool InitialLoad = true;

    LogOutModel _objLogOutModel;
    /// <summary>
    /// Kept as a field so the search filter can work on the full server result.
    /// </summary>
    GenericWrapper<List<ResidentByCommunication>>? response;
    public AdminMemorableMomentsMenu()
	{
        // These are static, so each new page resets them.
        SelectedResidentId = -1;
        InitialLoad = true;
        NavigationPage.SetHasNavigationBar(this, false);
        this.InitializeComponent();
        _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.AdminResidentDirectory;
        // LoadData is async void, so the constructor goes on to build the toolbar and popup while
        // the request is still running.
        LoadData();

        var DashboardIcon = new ToolbarItem
        {
            IconImageSource = "dashboard.png"
        };
        var HelpIcon = new ToolbarItem
        {
            IconImageSource = Constant.GetHelpIcon
        };

        var NavigationIcon = new ToolbarItem
        {
            IconImageSource = "nav.png"
        };
        ToolbarItems.Add(HelpIcon);
        ToolbarItems.Add(DashboardIcon);
        ToolbarItems.Add(NavigationIcon);
        HelpIcon.Clicked += HelpIcon_Clicked;

        //popup initailization
        List<string> FormTypeList = new List<string>();
        FormTypeList.Add(AppResource.Profile);
        FormTypeList.Add(AppResource.Password);
        FormTypeList.Add(AppResource.Logout);
        var Popup = new GallaVik.CustomeRenders.PopupMenu
        {
            ItemsSource = FormTypeList
        };
        NavigationIcon.Clicked += (object sender, EventArgs e) =>
        {
            try
            {
                // This cast chain expects Detail to be a NavigationPage rooted in a TabbedPage
                // with at least four children, where the fourth leads down to a StackLayout inside
                // a ScrollView. Any other shape throws, and the catch swallows it, so no popup
                // appears.
                View view = (((((((((this.Detail as NavigationPage).RootPage as TabbedPage)
                    .Children[3] as NavigationPage).RootPage as ContentPage).Content as ContentView).Content as ScrollView).Content as StackLayout).Children[0]) as View);
                Popup?.ShowPopup(view);
            }
            catch (Exception ex)
            {
            }
        };
        Popup.OnItemSelected += Popup_OnItemSelected;
        DashboardIcon.Clicked += Dashboard_Clicked;
        this.defaultNavPage.BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor);
    }

    private void HelpIcon_Clicked(object? sender, EventArgs e)
    {
        Utility.OpenGuide();
    }

    /// <summary>
    /// Returning true consumes the back press after starting a pop of the main navigation stack;
    /// the pop is not awaited and any failure is ignored.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        try
        {
            (Application.Current.MainPage as NavigationPage).PopAsync();

        }
        catch
        {
        }
        return true;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (Device.RuntimePlatform == "iOS")
        {
            DependencyService.Get<INavigationBarColorChanger>()
                .changeColor("white");
        }
    }

    async void LoadData()
    {

        UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
        var headers = GenricHeaderSetting.SetHeader();
        response = new GenericWrapper<List<ResidentByCommunication>>();

        response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<ResidentByCommunication>>>(new Get_API_Url().GetAdminResidentsForMessaging(_baseUrl, GallaVikPreferences.GetResidentOrDivisionId()), true, headers, response);
        UserDialogs.Instance.HideHud();
        if (response.StatusCode == GenericCodes.Success)
        {
            
            if(response.Result.Any())
            {
                ResidentList = response.Result;
                // The selected Id is the first resident in server order, while the list shows
                // residents sorted by name, so the selected resident may not be the top row.
                SelectedResidentId = response.Result[0].Id;
                this.residentDirectoryListView.ItemsSource = response.Result.OrderBy(x => x.Name);
                var nav = new NavigationPage(new MemorableMomentTabbed(response.Result[0].Name));
                // App.Navigation is pointed at the new detail stack, and the new stack gets the
                // same bar color as the default one.
                App.Navigation = nav.Navigation;
                Detail = nav;
                IsPresented = false;
                nav.BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor);
            }
            else
            {
                // With no residents, this pops whatever stack App.Navigation held before, since no
                // detail stack was created, and then shows an alert.
                await App.Navigation.PopAsync();
                await DisplayAlert(AppResource.Alert, GenericCodes.NoResidentToMessage, GenericCodes.OkText);

            }
                        
        }
        else
        {
            await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
        }
    }

    private void Resident_TextChangedEvent(object sender, TextChangedEventArgs e)
    {
        try
        {

            // The filter is a case-insensitive substring match: typing "an" keeps "Dana". Errors,
            // such as a response that has not loaded yet, are swallowed.
            if (e.NewTextValue.Length > 0)
            {
                List<ResidentByCommunication> FilteredList = response.Result.Where(x => x.Name.ToLower().Contains(e.NewTextValue.ToLower())).ToList();
                if (FilteredList.Count > 0)
                {
                    residentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
                    residentDirectoryListView.ItemsSource = FilteredList;
                }
                else
                {
                    // With no matches the list is left empty.
                    residentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
                }
            }
            else
            {
                residentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
                // Clearing the text restores the server order, not the name order shown after
                // loading.
                residentDirectoryListView.ItemsSource = response.Result;
                
            }
        }
        catch (Exception ex)
        {
        }
    }



    /// <summary>
    /// Popup Menu Control Events
    /// </summary>
    private async void Popup_OnItemSelected(string item)
    {
        // Each option is matched in both English and French, because the labels come from
        // AppResource.
        switch (item)
        {
            case "Profil":
            case "Profile":
                Utility.PageNavigator(new UserProfile()); break;
            case "Mot de passe":
            case "Password":
                Utility.PageNavigator(new UpdatePassword()); break;
            case "Se déconnecter":
            case "Logout":
                try
                {
                    RestApi serviceHandler = new RestApi();
                    UserDialogs.Instance.ShowLoading();
                    // This overwrites _baseUrl with the logout URL; the resident URL is only used
                    // by the constructor's load.
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.LogOut;
                    var headers = GenricHeaderSetting.SetHeader();
                    _objLogOutModel = await serviceHandler.GetAsyncData_GetApi<LogOutModel>(new Get_API_Url().LogOut(_baseUrl), true, headers, _objLogOutModel);

                    // Success is accepted either as the literal "Success" or as the localized
                    // success text; any other status is shown in a toast.
                    if (_objLogOutModel.Status == "Success" || _objLogOutModel.Status == AppResource.Success)
                    {
                        App.IsLoggedIn = false;
                        Application.Current.MainPage = new NavigationPage(new Login());
                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToast(_objLogOutModel.Status);
                    }
                    UserDialogs.Instance.HideHud();
                }
                catch (Exception ex)
                {
                    // On an exception the loader is hidden and no message is shown.
                    UserDialogs.Instance.HideHud();
                }
                break; ;
        }
    }

    private void Dashboard_Clicked(object sender, EventArgs e)
    {
        try
        {

            // Replaces the whole main page with a LeftMenu built from the stored original login
            // details, dropping this page's stack; any error is ignored.
            Application.Current.MainPage =
                new LeftMenu(GallaVikPreferences.GetOriginalLoginDetails());
        }
        catch
        {

        }
    }

}
