/*
 * Shows a searchable, pull-to-refresh list of newsletters or announcements for the current
 * resident or division, fetched from the newsletter menu endpoint. The constructor builds the
 * request URL, starts LoadData and then adds a hidden "no records" panel that reloads when tapped.
 * LoadData stores the reply in _objNewsletterMenuResponseModel, which the refresh, download and
 * search handlers all read later. It also switches between the list and the empty panel. Search
 * only swaps the ListView's ItemsSource, so the fetched list stays whole for the next filter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.ResponseModel;
namespace GallaVik.Pages
{
    public partial class NewsLettersEventPage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Full endpoint address: the stored base URL with the newsletter menu path appended.
        /// LoadData adds the resident or division id when it builds the request.
        /// </summary>
        string _baseUrl;
        LoginDetailsModel _loginDetails;
        LoginModel _objLoginModel = new LoginModel();
        NewsletterMenuResponseModel _objNewsletterMenuResponseModel = new NewsletterMenuResponseModel();
        StackLayout noRecordLayout;
        List<DynamicNewsletterModel> response;
        public NewsLettersEventPage(bool showNavigation = true)
        {
            // The bars are hidden only when the caller asks for no navigation and the user is both
            // a Sunrise and a family user. In every other case the defaults stay.
            if (!showNavigation)
            {
                if (GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsFamilyUser())
                {
                    NavigationPage.SetHasBackButton(this, false);
                    NavigationPage.SetHasNavigationBar(this, false);
                }
            }


            // Sunrise and Alleria users see "Announcements"; all other users see "Smile
            // Newsletters". The search placeholder below follows the same rule.
            if (GallaVikPreferences.GetIsSunrise() || GallaVikPreferences.GetIsAlleria())
            {
                Title = AppResource.Announcements;
            }
            else
            {
                Title = AppResource.SmileNewsletters;
            }
            _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.NewsletterMenu;  
            _loginDetails = GallaVikPreferences.GetLoginDetails();
            InitializeComponent();
            // LoadData is not awaited, so the constructor goes on to build the empty panel while
            // the request is pending.
            LoadData();
            try
            {
                ListViewNewslatter.Refreshing += ListViewNewslatter_Refreshing;
                noRecordLayout = new StackLayout()
                {
                    IsVisible = false,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Vertical
                };
                var imgNoRecordFound = new Image { Source = "norecordfound.png" };
                var txtNoRecordFound = new Label
                {
                    Text = AppResource.NoRecordsFound + "\n " + AppResource.TapToRefresh,
                    TextColor = Colors.Gray,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                txtNoRecordFound.FontSize = Device.GetNamedSize(NamedSize.Medium, txtNoRecordFound);

                // A single tap on the empty panel runs LoadData again, so the panel also works as
                // a retry button.
                noRecordLayout.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        LoadData();
                    }),
                    NumberOfTapsRequired = 1
                });
                noRecordLayout.Children.Add(imgNoRecordFound);
                noRecordLayout.Children.Add(txtNoRecordFound);
                mainLayout.Children.Add(noRecordLayout);
            }
            catch (Exception)
            {
            }

            BindingContext = this;

            if (GallaVikPreferences.GetIsSunrise() || GallaVikPreferences.GetIsAlleria())
            {
                txtSearchBar.Placeholder = AppResource.SearchAnnouncements;
            }
            else
            {
                txtSearchBar.Placeholder = AppResource.SearchNewsletters;
            } 
        }

        protected override void OnAppearing()
        {
            // On iOS only, the navigation bar colour is set to white each time the page appears.
            if (Utility.IsIOS())
            {
                DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
            }
        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Expects this page to sit in a NavigationPage that is the Detail of a FlyoutPage.
                // If the cast fails, the empty catch swallows the error and nothing changes.
                FlyoutPage rootPage = (FlyoutPage)Parent.Parent;

                rootPage.Detail = new NavigationPage(new Home())
                {

                    BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor),
                    HeightRequest = 50
                };
            }
            catch (Exception)
            {

            }
            // Returning true stops the default back navigation, whether or not the Home page was
            // put in place.
            return true;
        }

        public async void LoadData()
        {
            try
            {

                var objHeaderModel = GenricHeaderSetting.SetHeader();
                // Hands control back to the caller before the loading dialog and the request
                // start.
                await Task.Yield(); 
                UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
                _objNewsletterMenuResponseModel = await RestApi.Instance.GetAsyncData_GetApi<NewsletterMenuResponseModel>(new Get_API_Url().GetNewsletterMenu(_baseUrl, GallaVikPreferences.GetResidentOrDivisionId()), true, objHeaderModel, _objNewsletterMenuResponseModel);

                // The status counts as success if it matches either the literal "Success" or the
                // localized success text. Any other status leaves the list and the panel as they
                // were.
                if (_objNewsletterMenuResponseModel.Status == "Success" || _objNewsletterMenuResponseModel.Status == AppResource.Success)
                {
                    // Attachment names are made into full URLs by putting the attachment domain in
                    // front, except for Sunrise users. Each load prefixes only the newly fetched
                    // items, so no item gets the domain twice.
                    if (!GallaVikPreferences.GetIsSunrise() && _objNewsletterMenuResponseModel.NewsLetters != null)
                    {
                        foreach (var item in _objNewsletterMenuResponseModel.NewsLetters)
                        {
                            item.Attachment = DomainUrl.Attachment() + item.Attachment;
                        }
                    }

                    // A null or empty list hides the ListView and shows the "no records" panel.
                    if (_objNewsletterMenuResponseModel.NewsLetters != null && _objNewsletterMenuResponseModel.NewsLetters.Count > 0)
                    {
                        ListViewNewslatter.IsVisible = true;
                        noRecordLayout.IsVisible = false;
                    }
                    else
                    {
                        ListViewNewslatter.IsVisible = false;
                        noRecordLayout.IsVisible = true;
                    }
                    ListViewNewslatter.ItemsSource = _objNewsletterMenuResponseModel.NewsLetters;

                }

                UserDialogs.Instance.HideHud();
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideHud();
            }
        }

        void Download_NewsLetter_Clicked(Object sender, EventArgs args)
        {
            DownloadHelper.isDownloading = true;

            try
            {
                // The tapped element's command parameter holds the newsletter id. If no newsletter
                // has that id, FirstOrDefault returns null, the exception is swallowed and nothing
                // is downloaded.
                var newsLetterId = Convert.ToInt32((args as TappedEventArgs).Parameter);

                DownloadHelper.DownloadFile(_objNewsletterMenuResponseModel.NewsLetters.Where(x => x.NewsLetterId == newsLetterId).FirstOrDefault().Attachment);
            }
            catch (Exception)
            {

            }
        }

        private void ListViewNewslatter_Refreshing(object sender, EventArgs e)
        {
            // Clears the same list instance the ListView is bound to, so the old entries vanish at
            // once; if there is no list yet, nothing is cleared and LoadData still runs.
            _objNewsletterMenuResponseModel?.NewsLetters?.Clear();
            LoadData();
            // Turned off at once because LoadData is not awaited; the loading dialog shows
            // progress from here on.
            ListViewNewslatter.IsRefreshing = false;
        }
         
        private void CustomEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Matching ignores case and checks the title or the formatted date. For example,
                // "mar" matches a title "March Update" or a date string containing "Mar". Clearing
                // the box puts the full fetched list back.
                if (e.NewTextValue.Length > 0)
                {
                    var newsLetters = _objNewsletterMenuResponseModel.NewsLetters.Where(x=>x.Title.ToLower().Contains(e.NewTextValue.ToLower()) || x.NewsLetterDateToString.ToLower().Contains(e.NewTextValue.ToLower())).ToList();

                    if (newsLetters.Count > 0)
                    {
                        ListViewNewslatter.ItemsSource = newsLetters;
                    }
                    else
                    {
                        // When nothing matches, an empty list is bound. The "no records" panel
                        // stays hidden during search.
                        ListViewNewslatter.ItemsSource = new List<NewsLetter>();
                    }
                }
                else
                {
                    ListViewNewslatter.ItemsSource = _objNewsletterMenuResponseModel.NewsLetters;
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
