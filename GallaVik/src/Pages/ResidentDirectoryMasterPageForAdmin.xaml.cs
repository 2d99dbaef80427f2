/*
 * An admin-side flyout page whose menu lists residents fetched from the messaging endpoint and
 * whose detail pane hosts an AdminMessagingPage, either for one resident or for a group of
 * selected ones. The constructor resets the public static selection state, starts the asynchronous
 * LoadData and, when asked, builds a toolbar with help, dashboard and a popup account menu.
 * LoadData decorates names with message counts, prepends an "All" row and opens the first real
 * resident. The static fields can be read and changed from any class, and closing the menu with
 * nothing chosen falls back to the first resident.
 */
using Controls.UserDialogs.Maui;
using GallaVik.ApiHandler;
using GallaVik.CustomeLayout;
using GallaVik.CustomeRenders;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using static GallaVik.CustomeRenders.PopupMenu;

namespace GallaVik.Pages;
public partial class ResidentDirectoryMasterPageForAdmin : FlyoutPage
{
    static public View oldItem = null;
    string _baseUrl;
    LogOutModel _objLogOutModel;
    public static bool IsAllChecked = false;
    /// <summary>
    /// -1 is the Id given to the "All" row, so it means no single resident is chosen.
    /// </summary>
    public static int SelectedResidentId = -1;
    public static bool InitialLoad = true;
    /// <summary>
    /// Kept as a field because the search handler filters its Result list, which includes the "All"
    /// row.
    /// </summary>
    GenericWrapper<List<ResidentByCommunication>> response;
    /// <summary>
    /// Refers to the same list object as response.Result, so the "All" row inserted later also
    /// appears here.
    /// </summary>
    public List<ResidentByCommunication> Residents;
    public static List<int> SelectedResidents;
    public static List<ResidentDirectoryForAdminViewCell> CellList;
    public static List<int> AllResidents;
    public static string FirstResidentName;
    public static int LoadedItemCount = 1;
    public static Button SendMessageToMulipleButton;
    public ResidentDirectoryMasterPageForAdmin(bool checkHomepageorLeftMenu )
    {
        NavigationPage.SetHasNavigationBar(this, false);
        InitializeComponent();
        // These fields are static, so each new page resets them here rather than inheriting a
        // previous instance's selection.
        LoadedItemCount = 1;
        SendMessageToMulipleButton = sendMessageToMulipleButton;
        CellList = new List<ResidentDirectoryForAdminViewCell>();
        SelectedResidents = new List<int>();
        _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.AdminResidentsForMessaging;
        // LoadData is async void, so the constructor finishes before Residents and AllResidents
        // are filled.
        LoadData();
        // The toolbar and popup menu are only built when the flag is true; otherwise the page has
        // no toolbar items.
        if (checkHomepageorLeftMenu)
        {
            ToolbarItem btnhelp = new ToolbarItem
            {
                IconImageSource = Constant.GetHelpIcon
            };
            btnhelp.Clicked += HelpIcon_Clicked;

            ToolbarItem btnDashboard = new ToolbarItem
            {
                IconImageSource = "dashboard.png"
            };

            ToolbarItem btnToolbarItem = new ToolbarItem
            {
                IconImageSource = "nav.png"
            };

            ToolbarItems.Add(btnhelp);
            ToolbarItems.Add(btnDashboard);
            ToolbarItems.Add(btnToolbarItem);

            // The popup shows localized strings, and Popup_OnItemSelected matches them against
            // English and French literals, so the two must stay in step.
            var atts = new List<string>();
            atts.Add(AppResource.Profile);
            atts.Add(AppResource.Password);
            atts.Add(AppResource.Logout);

            var Popup = new PopupMenu
            {
                ItemsSource = atts
            };
            btnToolbarItem.Clicked += (sender, e) =>
            {
                try
                {
                    // Walks the detail page's layout to anchor the popup on its first child; if
                    // any cast yields null the exception is swallowed and no popup appears.
                    var item = (((((Detail as NavigationPage).RootPage as AdminMessagingPage).Content as ContentView).Content as StackLayout).Children[0] as View);
                    Popup?.ShowPopup(item);
                }
                catch (Exception)
                {
                    
                }
            };
            Popup.OnItemSelected += Popup_OnItemSelected;

            btnDashboard.Clicked += Dashboard_Clicked;

        }
        defaultNavPage.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
        IsPresentedChanged += ResidentDirectoryMasterPageForAdmin_IsPresentedChanged;
    }

    private void HelpIcon_Clicked(object sender, EventArgs e)
    {
        Utility.OpenGuide();
    }

    /// <summary>
    /// Pops the app's main NavigationPage instead of the flyout's own stack; returning true stops
    /// the default back handling.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        try
        {
            (Application.Current.MainPage as NavigationPage).PopAsync();
        }
        catch { }
        return true;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (Utility.IsIOS())
        {
            // Only iOS gets the navigation bar color changed, through a platform service.
            DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
        }
    }
    private async void LoadData()
    {
        UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
        var headers = GenricHeaderSetting.SetHeader();
        response = new GenericWrapper<List<ResidentByCommunication>>();
        response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<ResidentByCommunication>>>(new Get_API_Url().GetAdminResidentsForMessaging(_baseUrl, GallaVikPreferences.GetResidentOrDivisionId()),true, headers, response);
        UserDialogs.Instance.HideHud();
        if (response.StatusCode == GenericCodes.Success)
        {
            if (response.Result.Any())
            {
                foreach (var item in response.Result)
                {
                    // Example: Name "Ana" with 2 unread and 1 pending becomes "Ana (2) - Pending
                    // (1)".
                    if (item.UnreadMessagesCount > 0)
                        item.Name = item.Name + " (" + item.UnreadMessagesCount + ")";
                    if (item.PendingMessagesCount > 0)
                        item.Name = item.Name + " - Pending (" + item.PendingMessagesCount + ")";
                    // Bold depends on UnReadMessages, a different property from the
                    // UnreadMessagesCount used for the name suffix.
                    item.FontAttribute = (item.UnReadMessages > 0 || item.PendingMessagesCount > 0) ? FontAttributes.Bold : FontAttributes.None;
                }
                Residents = response.Result;
                // Taken before the "All" row is inserted, so AllResidents holds only real resident
                // ids.
                AllResidents = response.Result.Select(x=>x.Id).ToList();
                FirstResidentName = response.Result.FirstOrDefault().Name;
                // The synthetic "All" row goes at index 0, shifting every real resident up by one.
                response.Result.Insert(0, new ResidentByCommunication() { Id = -1, Name = AppResource.All });
                // Index 1 is now the first real resident, which becomes the initial selection.
                SelectedResidentId = response.Result[1].Id;
                residentDirectoryListView.ItemsSource = response.Result;
                NavigationPage navPage = new NavigationPage(new AdminMessagingPage(new Users { Id = response.Result[1].Id, Name = response.Result[1].Name },false,false,response.Result[1].Tokens));
                navPage.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
                App.Navigation = navPage.Navigation;
                Detail = navPage;
                // Opens the menu so the resident list is visible after loading.
                IsPresented = true;
                //Load the 1st resident
            }
            else
            {
                // An empty result leaves nothing to show, so the page is popped before the alert.
                await App.Navigation.PopAsync();
                await DisplayAlert(AppResource.Alert, GenericCodes.NoResidentToMessage, GenericCodes.OkText);
            }
        }
        else
        {
            // Falls back to a generic message when the server gives none.
            if (string.IsNullOrEmpty(response.DisplayMessage))
            {
                response.DisplayMessage = GenericCodes.GenericErrorMessage;
            }
            await App.Navigation.PopAsync();
            await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
        }
    }
    void Resident_TextChangedEvent(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        try
        {
            if (e.NewTextValue.Length > 0)
            {
                // Case-insensitive substring match over the full list, so "all" also matches the
                // "All" row.
                var selected = response.Result.Where(x => x.Name.ToLower().Contains(e.NewTextValue.ToLower())).ToList();
                if (selected.Count > 0)
                {
                    residentDirectoryListView.ClearValue(ItemsView<Cell>.ItemsSourceProperty);
                    residentDirectoryListView.ItemsSource = selected;
                }
                else
                {
                    // With no match the list is left empty rather than showing every resident.
                    residentDirectoryListView.ClearValue(ItemsView<Cell>.ItemsSourceProperty);
                }
            }
            else
            {
                // Empty text restores the full list, "All" row included.
                residentDirectoryListView.ClearValue(ItemsView<Cell>.ItemsSourceProperty);
                residentDirectoryListView.ItemsSource = response.Result;
            }
        }
        catch (Exception) { }
    }
    private async void Popup_OnItemSelected(string item)
    {
        switch (item)
        {
            // Each option is matched in both French and English, since the popup shows the
            // localized text.
            case "Profil":
            case "Profile":
                Utility.PageNavigator(new UserProfile());
                break;
            case "Mot de passe":
            case "Password":
                Utility.PageNavigator(new UpdatePassword());
                break;
            case "Se déconnecter":
            case "Logout":
                try
                {
                    RestApi auth = new RestApi();
                    UserDialogs.Instance.ShowLoading();
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.LogOut;
                    var header = GenricHeaderSetting.SetHeader();
                    var result = await auth.GetAsyncData_GetApi<LogOutModel>(new Get_API_Url().LogOut(_baseUrl), true, header, _objLogOutModel);
                    _objLogOutModel = result;
                    // Success is accepted either as the literal "Success" or as the localized
                    // success string.
                    if (_objLogOutModel.Status == "Success" || _objLogOutModel.Status == AppResource.Success)
                    {
                        App.IsLoggedIn = false;
                        // Replacing MainPage with a fresh login page drops the whole navigation
                        // stack.
                        Application.Current.MainPage = new NavigationPage(new Login());
                    }
                    else
                        DependencyService.Get<IToast>().ShowToast(_objLogOutModel.Status);
                    // Reached after both the success and the toast branch; the catch also hides
                    // the loading dialog.
                    UserDialogs.Instance.HideHud();
                }
                catch (Exception) { UserDialogs.Instance.HideHud(); }

                break;
        }
    }
    private void Dashboard_Clicked(object sender, EventArgs e)
    {
        try
        {
            // Replaces the main page with the left menu built from the stored login details.
            Application.Current.MainPage = new LeftMenu(GallaVikPreferences.GetOriginalLoginDetails());
        }
        catch
        {
        }

    }
    private void ResidentDirectoryMasterPageForAdmin_IsPresentedChanged(object sender, EventArgs e)
    {
        // Fires when the menu closes while "All" is selected and nothing is multi-selected, so the
        // detail pane is switched to the first real resident.
        if (SelectedResidentId == -1 && !SelectedResidents.Any() && !IsPresented)
        {
            var firstResident = Residents.Where(x => x.Id == AllResidents.FirstOrDefault()).FirstOrDefault();
            NavigationPage navPage = new NavigationPage(new AdminMessagingPage(new Users { Id = firstResident.Id, Name = firstResident.Name }, false, false, firstResident.Tokens));
            navPage.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
            App.Navigation = navPage.Navigation;
            Detail = navPage;
            if (CellList.Any())
            {
                // Index 1 is used because index 0 pairs with the "All" row; this relies on cells
                // being added to CellList in display order.
                CellList[1].View.BackgroundColor = Color.FromArgb(Constant.BaseColor);
                SelectedResidentId = AllResidents[0];
            }
        }
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        // Collects the token lists of every selected resident and flattens them into one list for
        // a group message.
        var toks = new List<GetMobileTokens>();
        foreach (var item in Residents.Where(x=> SelectedResidents.Contains(x.Id)).Select(x=>x.Tokens).ToList())
        {
            toks.AddRange(item);
        }
        // A null user with the first flag true opens the messaging page for the collected tokens
        // instead of a single resident.
        NavigationPage navPage = new NavigationPage(new AdminMessagingPage(null, true, false, toks));
        navPage.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
        App.Navigation = navPage.Navigation;
        Detail = navPage;
        // Closes the menu so the group messaging page is shown.
        IsPresented = false;
    }
}
