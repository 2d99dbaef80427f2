/*
 * Shows a staff directory as a flyout page, with a searchable list of people on the flyout side
 * and the chosen person's details in the detail pane. The constructor starts LoadStaffName without
 * awaiting it. That method fetches the directory, merges admin users into the staff list and opens
 * the first entry. The search and tap handlers both read the merged Users.StaffUsers list that
 * this load fills in. oldItem carries the highlighted row from one tap to the next. The optional
 * toolbar adds help, dashboard and a popup menu with profile, password and logout actions.
 */
using GallaVik.CustomeRenders;
using GallaVik.Model;
using GallaVik.ResponseModel;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls.Xaml;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StaffDirectoryMasterPage : FlyoutPage
{
    StaffUserResponse Users = new StaffUserResponse();
    string _baseUrl;
    LogOutModel _objLogOutModel;
    StackLayout oldItem;
    Model.GenericWrapper<StaffUserResponse> response;

    public StaffDirectoryMasterPage(bool checkHomepageorLeftMenu)
    {
        NavigationPage.SetHasNavigationBar(this, false);
        InitializeComponent();
        // LoadStaffName is async void, so the constructor returns before the directory arrives and
        // the list stays empty until the request completes.
        LoadStaffName();

        if(checkHomepageorLeftMenu)
        {
            ToolbarItem dashboard = new ToolbarItem
            {
                IconImageSource = "dashboard.png",
            };
            ToolbarItem HelpIcon = new ToolbarItem
            {
                IconImageSource = Helpers.Constant.GetHelpIcon,
            };
            ToolbarItem moreVertIcon = new ToolbarItem
            {
                IconImageSource = "nav.png",
            };

            // Items appear in the order they are added: help, dashboard, then the overflow menu.
            ToolbarItems.Add(HelpIcon);
            ToolbarItems.Add(dashboard);
            ToolbarItems.Add(moreVertIcon);

            List<string> popupMenuSource = new List<string>();
            popupMenuSource.Add("Profile");
            popupMenuSource.Add("Password");
            popupMenuSource.Add("Logout");
        
            var Popup = new PopupMenu { ItemsSource =  popupMenuSource};

            moreVertIcon.Clicked += (sender, e) =>
            {
                try
                {
                     // The popup anchors to the first child of the detail page's root layout,
                     // which sits inside the page's ContentView.
                     var scrolView = ((((((Detail as NavigationPage).RootPage as SmileStaffDirectory).Content as ContentView).Content as StackLayout).Children[0]) as Microsoft.Maui.Controls.View);
                     Popup?.ShowPopup(scrolView);
                }
                catch (Exception ex) { }
            
            };
            // Only the English labels are put in the menu source, but the handler also accepts the
            // French ones.
            Popup.OnItemSelected += Popup_OnItemSelected;
            dashboard.Clicked += Dashboard_Clicked;
            HelpIcon.Clicked += HelpIcon_Clicked;
        }
    
    }

    private void HelpIcon_Clicked(object sender, EventArgs e)
    {
        Helpers.Utility.OpenGuide();
    }
 
    protected override bool OnBackButtonPressed()
    {
        try
        {
            (Application.Current.MainPage as NavigationPage).PopAsync();
        }
        catch
        {

        }

        // Returning true tells the platform the back press is handled, so only the PopAsync on the
        // app's main NavigationPage takes effect.
        return true;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (Helpers.Utility.IsIOS())
        {
            // The navigation bar color is changed only on iOS, through a platform service.
            DependencyService.Get<DependancyService.INavigationBarColorChanger>().changeColor("white");
        }
    }
    #region Methods

    public async void LoadStaffName()
    {
        try
        {
            var headerModel = Helpers.GenricHeaderSetting.SetHeader();
            Users = new StaffUserResponse();
            _baseUrl = Helpers.GallaVikPreferences.GetBaseUrl() + Helpers.Domain.GetStaffAndAdminDirectory;
            var _objLoginDetailsModel = Helpers.GallaVikPreferences.GetLoginDetails();
            response = await ApiHandler.RestApi.Instance.GetWithGenericWrapper<Model.GenericWrapper<StaffUserResponse>>(new ApiHandler.Get_API_Url().GetStaffDirectory(_baseUrl, _objLoginDetailsModel.FacilityId), true, headerModel, response);
            if (response.StatusCode == Helpers.GenericCodes.Success)
            {
                Users = response.Result;
                // AddRange changes the StaffUsers list held by the response, so from here on
                // Users.StaffUsers contains staff followed by admins. The filter and tap lookups
                // both rely on this merged list.
                Users.StaffUsers.AddRange(Users.AdminUsers);
                staffDirectoryListView.ItemsSource = Users.StaffUsers;
                // The first merged entry is opened by default. If the list is empty, indexing
                // throws and the empty catch leaves the detail pane unset.
                var staffDirectory = new NavigationPage(new SmileStaffDirectory(Users.StaffUsers[0],null));
                App.Navigation = staffDirectory.Navigation;
                Detail = staffDirectory;
                // The flyout is opened so the list is visible after loading.
                IsPresented = true;
                staffDirectory.BarBackgroundColor = Color.FromArgb(Helpers.Constant.BaseColor);
            }
            else
            {
               // The loading HUD is hidden before the alert so it does not cover the message.
               UserDialogs.Instance.HideHud();
                await DisplayAlert("Alert", response.DisplayMessage, Helpers.GenericCodes.OkText);
            }
        }
       
        catch (Exception ex)
        {

        }
    }

    private void StaffDirectory_TextChangedEvent(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (e.NewTextValue.Length > 0)
            {
                var Filtervalues = Users.StaffUsers
                .Where
                (x => x.Name.ToLower().Contains(e.NewTextValue.ToLower()) || x.Email.ToLower().Contains(e.NewTextValue.ToLower())).ToList();

                if (Filtervalues.Count > 0)
                {
                    staffDirectoryListView.ClearValue(ItemsView<Cell>.ItemsSourceProperty);
                    staffDirectoryListView.ItemsSource = Filtervalues;
                }
                else
                {
                    // When nothing matches, the source is cleared and left empty, so the list
                    // shows no rows.
                    staffDirectoryListView.ClearValue(ItemsView<Cell>.ItemsSourceProperty);
                }
            }
            else
            {
                // Clearing the search text restores the full merged list.
                staffDirectoryListView.ClearValue(ItemsView<Cell>.ItemsSourceProperty);
                staffDirectoryListView.ItemsSource = Users.StaffUsers;
            }
        }
        catch (Exception ex)
        {
        }
    }

    async void GetStaffDirectoryId(object sender, EventArgs args)
    {
        try
        {
            // The tap parameter is parsed as an integer and compared with each user's Id.
            // FirstOrDefault gives null when no user has that Id.
            var facilityId = Convert.ToInt32(((args as TappedEventArgs).Parameter).ToString());
            var selectedValue = Users.StaffUsers.Where(x => x.Id == facilityId).FirstOrDefault();
            var layout = (StackLayout)sender;
            layout.BackgroundColor = Color.FromArgb(Helpers.Constant.BaseColor);
            // Tapping a different row resets the previous row to white, while tapping the same row
            // again keeps its highlight.
            if (oldItem != null && oldItem != layout)
            {
                oldItem.BackgroundColor = Colors.White;
            }
            oldItem = layout;
            // Each tap builds a new detail navigation stack and points App.Navigation at it, so
            // later pushes go into the detail pane.
            var staffDirectory = new NavigationPage(new SmileStaffDirectory(selectedValue, null));
            App.Navigation = staffDirectory.Navigation;
            Detail = staffDirectory;
            // The flyout closes after a selection so the detail is shown.
            IsPresented = false;
            staffDirectory.BarBackgroundColor = Color.FromArgb(Helpers.Constant.BaseColor);

        }
        catch (Exception ex)
        {

        }
    }

    private async void Popup_OnItemSelected(string item)
    {
        switch (item)
        {
            case "Profil":
            case "Profile":
                Helpers.Utility.PageNavigator(new UserProfile());
                break;
            case "Mot de passe":
            case "Password":
                Helpers.Utility.PageNavigator(new UpdatePassword());
                break;
            case "Se déconnecter":
            case "Logout":
                try
                {
                    ApiHandler.RestApi restApi = new ApiHandler.RestApi();
                    // The loading indicator is shown here and hidden on every exit path below,
                    // including the exception path.
                    UserDialogs.Instance.ShowLoading();
                    _baseUrl = Helpers.GallaVikPreferences.GetBaseUrl() + Helpers.Domain.LogOut;
                    var headerModel = Helpers.GenricHeaderSetting.SetHeader();
                    _objLogOutModel = await restApi.GetAsyncData_GetApi<LogOutModel>(new ApiHandler.Get_API_Url().LogOut(_baseUrl), true, headerModel, _objLogOutModel);
                    // Only the exact status "Success" counts as logged out. Any other status is
                    // shown as a toast, and the user stays on this page.
                    if (_objLogOutModel.Status == "Success")
                    {
                        App.IsLoggedIn = false;
                        // Replacing MainPage with a new NavigationPage around Login discards the
                        // current navigation stack.
                        Application.Current.MainPage = new NavigationPage(new Login());
                    }
                    else
                    {
                        DependencyService.Get<DependancyService.IToast>().ShowToast(_objLogOutModel.Status);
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

    private void Dashboard_Clicked(object sender, EventArgs e)
    {
        try
        {
            // Replacing the main page returns to the dashboard, built from the original login
            // details rather than the current ones.
            Application.Current.MainPage = new LeftMenu(Helpers.GallaVikPreferences.GetOriginalLoginDetails());
        }
        catch (Exception)
        {
           
        }

    }

    #endregion
}
