/*
 * Acts as the app's flyout shell: the menu side holds a dashboard list, a picker of mapped
 * residents or divisions, and notification and biometric switches, while the detail side shows
 * whatever page was last chosen. The constructor sizes the layout for iPad or phone, fills the
 * picker, wires the toolbar and popup menu, and picks the first detail page, going to a
 * role-specific messaging page when the app was opened from a notification. Dashboard taps and
 * popup choices are matched against English and French labels and either swapped into Detail
 * through PageNavigator or installed as the whole MainPage. Role flags, the selected resident or
 * division id and the chat visibility flags live in GallaVikPreferences, which this page both
 * reads and writes.
 */
using Controls.UserDialogs.Maui;
using Newtonsoft.Json;
using GallaVik.ApiHandler;
using GallaVik.CustomeRenders;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Pages.Admin;
using GallaVik.Pages.Resident;
using GallaVik.Pages.Sunrise;
using GallaVik.ResponseModel;
using Constant = GallaVik.Helpers.Constant;
using DependencyService = Microsoft.Maui.Controls.DependencyService;


namespace GallaVik.Pages;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LeftMenu : FlyoutPage
{
    /// <summary>
    /// Holds the preference base URL plus an endpoint. The constructor sets the review path and the
    /// logout case overwrites it with the logout path, so LoadData uses whichever value the field
    /// holds when it runs.
    /// </summary>
    private string _baseUrl;
    /// <summary>
    /// Review response, created up front and passed into the GET call as its object argument.
    /// </summary>
    private ReviewResponseModel _objReviewResponseModel;
    /// <summary>
    /// Logout response; null until the first logout request, and passed into the GET call as it
    /// stands.
    /// </summary>
    private LogOutModel _objLogOutModel;
    /// <summary>
    /// Kept so PickerList_SelectedIndexChanged can look up the selected mapped item by its display
    /// name.
    /// </summary>
    LoginModel _loginModel = null;


    public LeftMenu(LoginModel objLoginModel)
    {
        // Created outside the try, so the review model exists even when the rest of the
        // constructor throws.
        _objReviewResponseModel = new ReviewResponseModel();
        try
        {
            this._loginModel = objLoginModel;
            NavigationPage.SetHasNavigationBar(this, false);
            _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.Review;
            // Must run before any named XAML control (mainWrapper, img, menuContent, PickerList,
            // the switches) is touched below.
            InitializeComponent();
            if (Utility.IsIPad())
            {
                // Wide iPads get 80% of the screen and narrower ones the full width; for example
                // 1024 gives 819.2 and 800 stays 800.
                mainWrapper.WidthRequest = App.ScreenWidth > 950 ? App.ScreenWidth * 0.8 : App.ScreenWidth;
                img.Margin = new Thickness(0, 10, 0, 0);
                // The menu width cap uses the same 950 threshold: 1024 gives 307.2, and 800 gives
                // 800 × 0.39 = 312.
                menuContent.MaximumWidthRequest = App.ScreenWidth > 950
                    ? App.ScreenWidth * 0.3
                    : App.ScreenWidth * 0.39;
                // The negative top margin offsets the image's positive top margin, so the menu
                // content moves up by the same 10 units the image moves down; the phone branch
                // does the same with 55.
                menuContent.Margin = new Thickness(0, -10, 0, 0);
                leftMenuPage.BackgroundColor = Color.FromArgb("#f2f5f7");
            }
            else
            {
                // Phones take a very large width request together with a menu capped at 80% of the
                // screen width.
                mainWrapper.WidthRequest = 9000;
                img.Margin = new Thickness(0, 55, 0, 0);
                menuContent.MaximumWidthRequest = App.ScreenWidth * 0.8;
                menuContent.Margin = new Thickness(0, -55, 0, 0);
            }
            // Starts with the full dashboard list; picker selection later may replace it with a
            // filtered copy.
            SmileGallaryListView.ItemsSource = Login.DashboardData;

            var dashboard = new ToolbarItem() { IconImageSource = "dashboard.png" };
            var helpIcon = new ToolbarItem() { IconImageSource = Constant.GetHelpIcon };
            var popupIcon = new ToolbarItem() { IconImageSource = "nav.png" };

            // Add order sets the toolbar order: help, dashboard, then the popup trigger.
            ToolbarItems.Add(helpIcon);
            ToolbarItems.Add(dashboard);
            ToolbarItems.Add(popupIcon);

            // Popup entries come from resources; Popup_OnItemSelected matches them by literal
            // English or French text.
            var mylist = new List<string>
            {
                AppResource.Profile,
                AppResource.PasswordMenu,
                AppResource.Logout

            };
            var Popup = new PopupMenu { ItemsSource = mylist };
            popupIcon.Clicked += (sender, e) =>
            {
                try
                {
                    // Anchors the popup to the first child of the flyout's root StackLayout; any
                    // failure in this cast chain is caught, and the popup is then simply not
                    // shown.
                    View myChild = ((StackLayout)(((ContentPage)Flyout).Content as StackLayout)).Children[0] as View;
                    Popup?.ShowPopup(myChild);
                }
                catch (Exception ex)
                {
                }
            };
            Popup.OnItemSelected += Popup_OnItemSelected;
            dashboard.Clicked += Dashboard_Clicked;
            helpIcon.Clicked += HelpIcon_Clicked;
            this.BindingContext = objLoginModel;
            // Previously saved id, used to reselect the same entry in the picker.
            var id = GallaVikPreferences.GetResidentOrDivisionId();
            // Admins see division names and are matched by DivisionId; everyone else sees resident
            // names and is matched by ResidentId.
            if (GallaVikPreferences.GetIsAdmin())
            {
                foreach (var item in objLoginModel.MappedItems)
                {
                    PickerList.Items.Add(item.Name);
                    if (item.DivisionId == id)
                    {
                        // The loop does not stop at a match, so if several items carry the id, the
                        // last one wins.
                        PickerList.SelectedIndex = objLoginModel.MappedItems.IndexOf(item);
                    }
                }
            }
            else
            {
                foreach (var item in objLoginModel.MappedItems)
                {
                    PickerList.Items.Add(item.ResidentName);
                    if (item.ResidentId == id)
                    {
                        PickerList.SelectedIndex = objLoginModel.MappedItems.IndexOf(item);
                    }
                }
            }
            // Falls back to the first entry when the saved id matched nothing.
            if (PickerList.SelectedIndex == -1)
            {
                PickerList.SelectedIndex = 0;
            }
            // Opened from a notification: the badge is reset and the flag cleared first, so the
            // next construction lands on Home. Routing then goes by role: Sunrise checks resident,
            // admin, then family; other accounts check family, then admin.
            if (GallaVikPreferences.GetFromNotificationStatus())
            {
                DependencyService.Get<IRegisterNotification>().ResetBadge();
                GallaVikPreferences.SetFromNotificationStatus(false);
                if (GallaVikPreferences.GetIsSunrise())
                {
                    if (GallaVikPreferences.GetIsResident())
                    {
                        // Resident messaging is shown inside this flyout as Detail, so the menu
                        // stays reachable.
                        Detail = new NavigationPage(new ResidentMessagingTabbedPage())
                        {
                            BarBackgroundColor = Color.FromArgb(Constant.BaseColor),
                            HeightRequest = 50
                        };
                    }
                    else if (GallaVikPreferences.GetIsAdmin())
                    {
                        // Admins replace the whole MainPage, which leaves this flyout page.
                        Application.Current.MainPage = new NavigationPage(new SunriseAdminFamilyMessageMasterPage(true));
                    }
                    else if (GallaVikPreferences.GetIsFamilyUser())
                    {
                        Detail = new NavigationPage(new Message(0))
                        {
                            BarBackgroundColor = Color.FromArgb(Constant.BaseColor),
                            HeightRequest = 50
                        };
                    }
                    else
                    {
                        PageNavigator(new Home());
                    }
                }
                else if (GallaVikPreferences.GetIsFamilyUser())
                {
                    Detail = new NavigationPage(new Message(0))
                    {
                        BarBackgroundColor = Color.FromArgb(Constant.BaseColor),
                        HeightRequest = 50
                    };
                }
                else if (GallaVikPreferences.GetIsAdmin())
                {
                    Application.Current.MainPage = new NavigationPage(new ResidentDirectoryMasterPageForAdmin(true));
                }
                else
                {
                    PageNavigator(new Home());
                }
            }
            else
            {
                PageNavigator(new Home());
            }

            // Both switches and the label show the stored preferences when the page is built.
            EnableNotification.IsToggled = GallaVikPreferences.GetNotificationPreference();
            EnableBioMetric.IsToggled = GallaVikPreferences.GetBiometricPreference();
            lblBiometricPreference.Text = GallaVikPreferences.GetBiometricPreference() ? AppResource.DisableBiometric : AppResource.EnableBiometric;
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// On iOS the navigation bar colour is set to white each time the page appears.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (Utility.IsIOS())
        {
            DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
        }
    }

    /// <summary>
    /// Fetches the review or feedback link for the current user and opens it as the detail page. It
    /// is async void, so every failure has to be caught here; the Review dashboard item calls it.
    /// </summary>
    public async void LoadData()
    {
        try
        {
            var objHeaderModel = GenricHeaderSetting.SetHeader();
            // Yields first so the tap handler that called this returns before the loading dialog
            // and request begin.
            await Task.Yield();
            UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
            _objReviewResponseModel = await RestApi.Instance.GetAsyncData_GetApi<ReviewResponseModel>(new Get_API_Url().GetReview(_baseUrl, objHeaderModel.UserId), true, objHeaderModel, _objReviewResponseModel);
            // Status counts as success whether it is the literal "Success" or the localized
            // success string.
            if (_objReviewResponseModel.Status == "Success" || _objReviewResponseModel.Status == AppResource.Success)
            {
                // A link containing "%23" is treated as unavailable. Otherwise the lower-case
                // "%3a" and "%2f" escapes are decoded, for example "a%3a%2fb" becomes "a:/b".
                if (_objReviewResponseModel.ReviewLink != null && !_objReviewResponseModel.ReviewLink.Contains(@"%23"))
                {
                    if (_objReviewResponseModel.ReviewLink.Contains(@"%3a"))
                    {
                        _objReviewResponseModel.ReviewLink = _objReviewResponseModel.ReviewLink.Replace(@"%3a", ":");
                    }
                    if (_objReviewResponseModel.ReviewLink.Contains(@"%2f"))
                    {
                        _objReviewResponseModel.ReviewLink = _objReviewResponseModel.ReviewLink.Replace(@"%2f", "/");
                    }
                    PageNavigator(new smile_Review(_objReviewResponseModel.ReviewLink));
                }
                else
                {
                    // The alert wording depends on Constant.IsSunriseFamilyOrAdmin, which chooses
                    // feedback text over review text; the non-success branch below uses the same
                    // choice.
                    if (Constant.IsSunriseFamilyOrAdmin)
                    {
                        UserDialogs.Instance.Alert(AppResource.NoFeedBackLinkAvailable, AppResource.Error, AppResource.OK);
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(AppResource.NoReviewLinkAvailable, AppResource.Error, AppResource.OK);
                    }
                }
            }
            else
            {
                if (Constant.IsSunriseFamilyOrAdmin)
                {
                    UserDialogs.Instance.Alert(AppResource.NoFeedBackLinkAvailable, AppResource.Error, AppResource.OK);
                }
                else
                {
                    UserDialogs.Instance.Alert(AppResource.NoReviewLinkAvailable, AppResource.Error, AppResource.OK);
                }
            }
            // The loading HUD is hidden on both the normal path and the exception path.
            UserDialogs.Instance.HideHud();
        }
        catch (Exception ex)
        {
            UserDialogs.Instance.HideHud();
        }
    }

    private void HelpIcon_Clicked(object sender, EventArgs e)
    {
        Utility.OpenGuide();
    }

    /// <summary>
    /// Matches the popup text in English or French, plus "Change Password"; any other string does
    /// nothing.
    /// </summary>
    private async void Popup_OnItemSelected(string item)
    {
        switch (item)
        {
            case "Profil":
            case "Profile":
                PageNavigator(new UserProfile());
                break;
            case "Mot de passe":
            case "Password":
            case "Change Password":
                PageNavigator(new UpdatePassword());
                break;
            case "Se déconnecter":
            case "Logout":
                try
                {
                    // Logout uses its own RestApi instance, while LoadData uses RestApi.Instance.
                    var api = new RestApi();
                    UserDialogs.Instance.ShowLoading();

                    this._baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.LogOut;
                    var objHeaderModel = GenricHeaderSetting.SetHeader();

                    var logOutTask = api.GetAsyncData_GetApi<LogOutModel>(new Get_API_Url().LogOut(_baseUrl), true, objHeaderModel, this._objLogOutModel);
                    _objLogOutModel = await logOutTask;
                    // On success the login flag is cleared and a fresh Login page replaces the
                    // whole app. Otherwise the returned status is shown as a toast and the user
                    // stays signed in.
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
                    UserDialogs.Instance.HideHud();
                }
                break;
        }

    }

    /// <summary>
    /// Registers for push notifications when the switch is on and deregisters when it is off,
    /// writing the same state back to the switch.
    /// </summary>
    public void SetNotificationPreference(object sender, EventArgs e)
    {
        Switch switchObject = sender as Switch;
        var toggled = switchObject.IsToggled;
        if (toggled)
        {
            EnableNotification.IsToggled = true;
            DependencyService.Get<IRegisterNotification>().Register();
        }
        else
        {
            EnableNotification.IsToggled = false;
            DependencyService.Get<IRegisterNotification>().DeRegister();
        }
    }

    /// <summary>
    /// When the switch is turned on and the session did not sign in by biometrics, the platform
    /// service is asked to enable it. The switch and label then follow the stored preference, so
    /// they reflect the real outcome, and the service's message is shown. Turning it off clears
    /// both the session flag and the stored preference.
    /// </summary>
    public async void SetBiometricPreference(object sender, EventArgs e)
    {
        Switch switchObject = sender as Switch;
        var toggled = switchObject.IsToggled;
        if (toggled)
        {
            if (!App.IsLoginByBiometric)
            {
                string result = await DependencyService.Get<IAuthenticationService>().EnableBiometric();
                if (GallaVikPreferences.GetBiometricPreference())
                {
                    EnableBioMetric.IsToggled = true;
                    lblBiometricPreference.Text = AppResource.DisableBiometric;
                }
                else
                {
                    EnableBioMetric.IsToggled = false;
                    lblBiometricPreference.Text = AppResource.EnableBiometric;
                }
                await DisplayAlert(AppResource.BiometricConfigurationTitle, result, AppResource.OK);
            }
            else
            {
                EnableBioMetric.IsToggled = true;
                lblBiometricPreference.Text = AppResource.DisableBiometric;
            }
        }
        else
        {
            EnableBioMetric.IsToggled = false;
            App.IsLoginByBiometric = false;
            GallaVikPreferences.SetBiometricPreference(false);
            lblBiometricPreference.Text = AppResource.EnableBiometric;
        }
    }

    /// <summary>
    /// The tapped item's label arrives as the gesture parameter. Each case lists its English,
    /// French and alternate labels, and events are tracked under one fixed English name, so
    /// analytics stay the same across languages.
    /// </summary>
    public void DashboardItemClickEvent(object sender, TappedEventArgs args)
    {
        try
        {
            var itemName = args.Parameter as string;
            if (itemName != null)
            {
                switch (itemName)
                {
                    case "Activités":
                    case "Activities":
                        Utility.TrackPageEvent("Activities");
                        PageNavigator(new ActivityTabbed());
                        break;
                    case "Mon calendrier":
                    case "My Calendar":
                        Utility.TrackPageEvent("My Calendar");
                        PageNavigator(new MyCalendar());
                        break;
                    case "Calendrier":
                    case "Calendar":
                        Utility.TrackPageEvent("Calendar");
                        PageNavigator(new Calender());
                        break;
                    case "Signaler":
                    case "MBS Report":
                    case "Report":
                        Utility.TrackPageEvent("Report");
                        PageNavigator(new MBSReport());
                        break;
                    case "Family Chat":
                    case "Messages":
                    case "Chat familial":
                    case "Message Panel":
                    case "Community Chat":
                        // Admins leave the flyout: Sunrise admins get the family message master
                        // page and other admins the resident directory. The break inside the
                        // Sunrise branch skips that second assignment.
                        if (GallaVikPreferences.GetIsAdmin())
                        {
                            Utility.TrackPageEvent("Admin - Messages");
                            if (GallaVikPreferences.GetIsSunrise())
                            {
                                Application.Current.MainPage = new SunriseAdminFamilyMessageMasterPage(true);
                                break;
                            }
                            Application.Current.MainPage = new ResidentDirectoryMasterPageForAdmin(true);
                        }
                        else
                        {
                            // Non-admins stay inside the flyout: Sunrise residents get resident
                            // messaging and everyone else the family message list.
                            if (GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsResident())
                            {
                                Utility.TrackPageEvent("Resident - Messages");
                                PageNavigator(new ResidentMessagingTabbedPage());
                            }
                            else
                            {
                                Utility.TrackPageEvent("Family - Messages");
                                PageNavigator(new Message(0));
                            }
                        }
                        break;
                    case "Chat résident":
                    case "Resident Chat":
                    case "Resident Messages":
                        {
                            // Only Sunrise admins navigate from this item; every other user gets
                            // no page change and no tracking.
                            if (GallaVikPreferences.GetIsAdmin())
                            {
                                Utility.TrackPageEvent("Admin - Resident Messages");
                                if (GallaVikPreferences.GetIsSunrise())
                                {
                                    Application.Current.MainPage = new SunriseAdminResidentMessageMasterPage(true);
                                    break;
                                }
                            }
                        }
                        break;
                    case "Life Story":
                    case "Histoire de vie":
                        Utility.TrackPageEvent("Life Story");
                        // Sunrise admins and staff get the life story master page as MainPage;
                        // everyone else gets ResidentBio with an empty string and 0.
                        if (GallaVikPreferences.GetIsSunrise())
                        {
                            if (GallaVikPreferences.GetIsAdmin() || GallaVikPreferences.GetIsStaff())
                            {
                                Application.Current.MainPage = new LifestoryMasterPage();
                                break;
                            }
                        }
                        PageNavigator(new ResidentBio("", 0));
                        break;
                    case "Entretien":
                    case "Maintenance":
                        Utility.TrackPageEvent("Maintenance");
                        PageNavigator(new MaintainaceList());
                        break;
                    case "Nos moments":
                    case "Our Moments":
                    case "Our Moments Album":
                    case "Moments mémorables":
                    case "Memorable Moments":
                        Utility.TrackPageEvent("Memorable Moments");
                        // Admins replace MainPage with the memorable moments menu, while other
                        // users see the tabbed album inside the flyout.
                        if (GallaVikPreferences.GetIsAdmin())
                        {
                            Application.Current.MainPage = new AdminMemorableMomentsMenu();
                        }
                        else
                        {
                            PageNavigator(new MemorableMomentTabbed(""));
                        }
                        break;
                    case "Our Community":
                    case "Smile Gallery":
                    case "Notre résidence":
                    case "Galerie de sourire":
                    case "Galerie":
                    case "Gallery":
                        Utility.TrackPageEvent("Gallery");
                        // Admins get the tabbed admin gallery and everyone else the gallery page
                        // built with false.
                        if (GallaVikPreferences.GetIsAdmin())
                        {
                            PageNavigator(new AdminSmileGalleryTabbedPage());
                        }
                        else
                        {
                            PageNavigator(new SmileGallary(false));
                        }
                        break;
                    case "Newsletter":
                    case "Annonces":
                    case "Bulletin":
                    case "Announcements":
                        Utility.TrackPageEvent("Newsletter");
                        PageNavigator(new NewsLettersEventPage(true));
                        break;
                    case "Bulletin Board":
                    case "Tableau d'affichage":
                    case "Community Sticky":
                        Utility.TrackPageEvent("Announcement and Menu");
                        PageNavigator(new MenuAnnouncementTabbedPage());
                        break;
                    case "Menu":
                        Utility.TrackPageEvent("Menu");
                        PageNavigator(new MenuItemEventPage(true));
                        break;
                    case "Brain Games":
                    case "Des jeux d'entraînement cérébral":
                        Utility.TrackPageEvent("Brain Games");
                        PageNavigator(new SmileGameLinkPage());
                        break;
                    case "Staff Directory":
                    case "Répertoire personnel":
                    // The leading space is part of the label, so the dashboard item's name must
                    // match it exactly.
                    case " Service Directory":
                        Utility.TrackPageEvent("Staff Directory");
                        Application.Current.MainPage = new StaffDirectoryMasterPage(true);
                        break;
                    case "Directory":
                    case "Annuaire":
                        Utility.TrackPageEvent("Directory");
                        PageNavigator(new AllResidentDirectory());
                        break;
                    case "Calender Event":
                    case "Événement de calendrier":
                    case "Community Events":
                        Utility.TrackPageEvent("Calender Event");
                        PageNavigator(new SmileEventsheduler());
                        break;
                    case "Tour virtuel":
                    case "Virtual Tour":
                        Utility.TrackPageEvent("Virtual Tour");
                        PageNavigator(new SmileVirtualTourList());
                        break;
                    // This item only records the tracking event and opens no page.
                    case "Dossier social":
                    case "My Social Record":
                    case "Social Record":
                        Utility.TrackPageEvent("Social Record");
                        break;
                    case "Rétroaction":
                    case "La revue":
                    case "Feedback":
                    case "Review":
                        Utility.TrackPageEvent("Review");
                        // Not awaited, since LoadData is async void; it handles its own HUD and
                        // alerts.
                        LoadData();
                        break;
                }

            }
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// Wraps a page in a NavigationPage with the brand bar colour and publishes that page's
    /// Navigation through App.Navigation. It then makes the page the detail and closes the flyout.
    /// </summary>
    void PageNavigator(Page page)
    {
        var navPage = new NavigationPage(page) { BarBackgroundColor = Color.FromArgb(Constant.BaseColor) };
        App.Navigation = navPage.Navigation;
        Detail = navPage;
        IsPresented = false;
    }

    private void Dashboard_Clicked(object sender, EventArgs e)
    {
        PageNavigator(new Home());
    }
    /// <summary>
    /// For Sunrise admins, copies the selected item's chat visibility into preferences, filters the
    /// dashboard list to match, and asks a current Home page to reload. For every user it then
    /// saves the selected division or resident id.
    /// </summary>
    private void PickerList_SelectedIndexChanged(object sender, EventArgs e)
    {
        
        var selectedItem = (sender as CustomPicker).SelectedItem;
        if (GallaVikPreferences.GetIsSunrise())
        {
            if (GallaVikPreferences.GetIsAdmin())
            {
                // SingleOrDefault throws when two mapped items share the selected name, and a name
                // with no match gives null, so the property access throws; this handler catches
                // neither.
                GallaVikPreferences.SetShowFamilyChat(_loginModel.MappedItems.SingleOrDefault(x => x.Name.Equals(selectedItem)).ShowFamilyChat);
                GallaVikPreferences.SetShowResidentChat(_loginModel.MappedItems.SingleOrDefault(x => x.Name.Equals(selectedItem)).ShowResidentChat);
                if (!GallaVikPreferences.GetShowFamilyChat() && !GallaVikPreferences.GetShowResidentChat())
                {
                    // With both chats hidden, both the FamilyChat and ResidentMessages entries are
                    // filtered out; the next branches remove only one of them.
                    SmileGallaryListView.ItemsSource = Login.DashboardData.Where(x => x.Name != AppResource.FamilyChat && x.Name != AppResource.ResidentMessages).ToList();
                }
                else if (!GallaVikPreferences.GetShowFamilyChat())
                {
                    SmileGallaryListView.ItemsSource = Login.DashboardData.Where(x => x.Name != AppResource.FamilyChat).ToList();

                }
                else if (!GallaVikPreferences.GetShowResidentChat())
                {
                    SmileGallaryListView.ItemsSource = Login.DashboardData.Where(x => x.Name != AppResource.ResidentMessages).ToList();

                }
                else
                {
                    // With both chats visible, the list goes back to the shared DashboardData list
                    // itself rather than a filtered copy.
                    SmileGallaryListView.ItemsSource = Login.DashboardData;

                }
                try
                {
                    // When the current detail page is not Home, the cast yields null and the call
                    // throws, and the empty catch ignores it.
                    if (Detail != null)
                    {
                        (((Detail as NavigationPage).CurrentPage as Home)).ReloadDashboard();
                    }

                }
                catch (Exception ex)
                {
                }

            }
        }
        // Admins save the DivisionId of the item matched by Name, while other users save the
        // ResidentId matched by ResidentName and store the name as the login name.
        if (GallaVikPreferences.GetIsAdmin())
        {
            GallaVikPreferences.SetResidentOrDivisionId(_loginModel.MappedItems.SingleOrDefault(x => x.Name.Equals(selectedItem)).DivisionId);
        }
        else
        {
            GallaVikPreferences.SetResidentOrDivisionId(_loginModel.MappedItems.SingleOrDefault(x => x.ResidentName.Equals(selectedItem)).ResidentId);
            GallaVikPreferences.SetLoginName(selectedItem.ToString());
        }
    }
}
