/*
 * Shows menu entries fetched from a REST endpoint, with text search, pull-to-refresh,
 * tap-to-reload on an empty-state panel and attachment download on tap. The constructor builds the
 * endpoint URL from stored preferences and starts LoadData. LoadData keeps the response in
 * _objNewsletterMenuResponseModel, which the download, refresh and search handlers all read.
 * Search swaps ListViewMenu's ItemsSource between filtered lists and the full stored list.
 */
using System.ComponentModel;
using Controls.UserDialogs.Maui;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace GallaVik.Pages;

public partial class MenuItemEventPage : ContentPage, INotifyPropertyChanged
{
    private NewsletterMenuResponseModel _objNewsletterMenuResponseModel = new NewsletterMenuResponseModel();
    private LoginModel _objLoginModel = new LoginModel();
    private string _baseUrl;
    private StackLayout noRecordLayout;
    private LoginDetailsModel _loginDetails = new LoginDetailsModel();
    public MenuItemEventPage(bool showNavigation = true)
    {
        // The navigation bar and back button are hidden only when the caller passes false and both
        // preference flags are true.
        if (!showNavigation && GallaVikPreferences.GetIsSunrise() && Helpers.GallaVikPreferences.GetIsFamilyUser())
        {
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
        }
        if (Constant.IsSunriseFamilyOrAdmin)
        {
            Title = AppResource.Menu;
        }
        else
        {
            Title = AppResource.SmileMenu;
        }
        // The endpoint URL is fixed here once, so later changes to the stored base URL do not
        // reach an open page.
        _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.NewsletterMenu;
        _loginDetails = GallaVikPreferences.GetLoginDetails();
        InitializeComponent();
        // LoadData yields before it touches any controls, so the constructor keeps running and
        // creates noRecordLayout, which LoadData's result handling then shows or hides.
        LoadData();

        try
        {
            ListViewMenu.Refreshing += ListViewMenu_Refreshing;
            // The empty-state panel stays hidden until a load returns no menus, and tapping it
            // starts another load.
            noRecordLayout = new StackLayout
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical
            };
            var imgNoRecord = new Image { Source = "norecordfound.png" };
            var lblNoRecords = new Label
            {
                Text = AppResource.NoRecordsFound + "\n " + AppResource.TapToRefresh,
                TextColor = Colors.Gray,
                HorizontalTextAlignment = TextAlignment.Center
            };
            lblNoRecords.FontSize = Device.GetNamedSize(NamedSize.Medium, lblNoRecords);
            noRecordLayout.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    LoadData();
                }),
                NumberOfTapsRequired = 1
            });
            noRecordLayout.Children.Add(imgNoRecord);
            noRecordLayout.Children.Add(lblNoRecords);
            mainLayout.Children.Add(noRecordLayout);

        }
        catch (Exception)
        {
        }
        BindingContext = this;
    }
    protected override void OnAppearing()
    {
        // Check if the platform is iOS
        if (Utility.IsIOS())
        {
            // Get the dependency service and change the color to White
            DependencyService.Get<DependancyService.INavigationBarColorChanger>().changeColor("white");
        }
    }
    protected override bool OnBackButtonPressed()
    {
        try
        {

            // This assumes the page sits in a NavigationPage inside a FlyoutPage; any other parent
            // chain makes the cast throw, and the catch swallows it.
            var masterDetailPage = (FlyoutPage)Parent.Parent;
            masterDetailPage.Detail = new NavigationPage(new Home())
            { BarBackgroundColor = Color.FromArgb(Constant.BaseColor), HeightRequest = 50 };
        }
        catch (Exception)
        {
        }

        // Returning true blocks the default back navigation in every case, even when the swap to
        // Home did not happen.
        return true;
    }
    public async void LoadData()
    {
        try
        {
            var objHeaderModel = GenricHeaderSetting.SetHeader();
            await Task.Yield();
            UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
            _objNewsletterMenuResponseModel = await ApiHandler.RestApi.Instance.GetAsyncData_GetApi<NewsletterMenuResponseModel>(new ApiHandler.Get_API_Url().GetNewsletterMenu(_baseUrl, GallaVikPreferences.GetResidentOrDivisionId()), true, objHeaderModel, _objNewsletterMenuResponseModel);
            // The status may match either the literal "Success" or the localized resource text.
            if (_objNewsletterMenuResponseModel.Status == "Success" || _objNewsletterMenuResponseModel.Status == AppResource.Success)
            {
                // Only non-Sunrise menus get the attachment domain prefixed; Sunrise menus keep
                // the attachment value as returned.
                if (!GallaVikPreferences.GetIsSunrise() && _objNewsletterMenuResponseModel.Menus != null)
                {
                    foreach (var menu in _objNewsletterMenuResponseModel.Menus)
                    {
                        menu.Attachment = DomainUrl.Attachment() + menu.Attachment;
                    }
                }
                if (_objNewsletterMenuResponseModel.Menus != null && _objNewsletterMenuResponseModel.Menus.Count > 0)
                {
                    ListViewMenu.IsVisible = true;
                    noRecordLayout.IsVisible = false;
                }
                else
                {
                    ListViewMenu.IsVisible = false;
                    noRecordLayout.IsVisible = true;
                }
                // When the status is not a success, the list and empty panel keep their previous
                // state.
                ListViewMenu.ItemsSource = _objNewsletterMenuResponseModel.Menus;
            }
            UserDialogs.Instance.HideHud();
        }
        catch (Exception)
        {
            // This dismisses the loading overlay when the request or the UI updates throw.
            UserDialogs.Instance.HideHud();
        }
    }
    private void Download_Menu_Clicked(object sender, EventArgs args)
    {
        DownloadHelper.isDownloading = true;
        try
        {
            // The tap parameter must be a boxed int NewsLetterId, and the first menu with that id
            // supplies the attachment.
            int id = (int)(args as TappedEventArgs).Parameter;
            var Attachment = _objNewsletterMenuResponseModel.Menus.Where(x => x.NewsLetterId == id).FirstOrDefault().Attachment;
            DownloadHelper.DownloadFile(Attachment);
        }
        catch (Exception)
        {
        }
    }
    private void ListViewMenu_Refreshing(object sender, EventArgs e)
    {
        // Clearing empties the stored list, which is also the current ItemsSource, before the
        // reload replaces it.
        _objNewsletterMenuResponseModel?.Menus?.Clear();
        LoadData();
        // LoadData is not awaited, so the refresh spinner stops at once and the loading overlay
        // shows progress instead.
        ListViewMenu.IsRefreshing = false;
    }
    void CustomEntry_TextChanged(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        try
        {
            // Matching ignores case and checks both title and date text, so typing "mar" matches a
            // date string containing "Mar".
            if (e.NewTextValue.Length > 0)
            {
                var Searchlist = _objNewsletterMenuResponseModel.Menus.Where(x => x.Title.ToLower().Contains(e.NewTextValue.ToLower())
                             || x.NewsLetterDateToString.ToLower().Contains(e.NewTextValue.ToLower())).ToList();
                if (Searchlist.Count > 0)
                {
                    ListViewMenu.ItemsSource = Searchlist;

                }
                else
                {
                    // An empty list, rather than null, leaves the list showing no rows.
                    ListViewMenu.ItemsSource = new List<ResponseModel.Menu>();
                }
            }
            else
            {
                // Clearing the search text restores the full list from the last load.
                ListViewMenu.ItemsSource = _objNewsletterMenuResponseModel.Menus;
            }
        }
        catch (Exception)
        {
        }
    }
}
