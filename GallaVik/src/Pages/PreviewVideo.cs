/*
 * Shows a full-screen preview of one video attachment, built entirely in code: a looping,
 * auto-playing player with its title, an optional expiry date and, when an id is given, download,
 * share and delete icons. The full URL is kept in _VideoUrl, so the player, the download helper
 * and the share service all receive the same string. Each icon works through a tap gesture, and
 * the close and delete taps remove the page from App.Navigation. Delete first goes through
 * Deleteicon_Clicked, which asks for confirmation before calling the hide endpoint. OnDisappearing
 * stops the player so playback does not outlive the page.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Views;
using Controls.UserDialogs.Maui;
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace GallaVik.Pages
{
    public partial class PreviewVideo : ContentPage
    {
           /// <summary>
           /// Held as a field so OnDisappearing can reach the player built in the constructor and
           /// stop it.
           /// </summary>
           MediaElement player;
        string _VideoUrl = string.Empty;
    
        public PreviewVideo(string VideoUrl, string id, string title, DateTime? expiryDate)
        {
            try
            {
                
                NavigationPage.SetHasNavigationBar(this, false);
                // The two parts are joined with no separator added, so the relative path must
                // match the prefix's trailing slash: prefix P with path v.mp4 gives Pv.mp4.
                _VideoUrl = DomainUrl.Attachment() + VideoUrl;

             


                var first = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Colors.Black,
                };

                // On Android the margin is top 10 and right 3; on every other platform it is top
                // 40 and right 10.
                var Close = new Microsoft.Maui.Controls.Image
                {
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Source = "close.png",
                    Margin = Utility.IsAndroid() ? new Thickness(0, 10, 3, 0) : new Thickness(0, 40, 10, 0),
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };

                // Unlike Close, Share and Delete, this icon has no size request, so it takes the
                // image's own size.
                var Download = new Microsoft.Maui.Controls.Image
                {
                    Source = "downloadicon.png"
                };

                var Share = new Microsoft.Maui.Controls.Image
                {
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Source = "shareicon.png"
                };

                // The row is added to the page even when no icons go in it; the iOS branch also
                // reserves 100 below it.
                var ActionLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    Margin = Utility.IsAndroid() ? new Thickness(0, 10, 3, 0) : new Thickness(0, 40, 10, 100),
                    Spacing = 20

                };

                var Delete = new Microsoft.Maui.Controls.Image
                {
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Source = "deleteicon.png",

                };

                // Height is fixed at 300 with full screen width; the bottom margin is 22 on
                // Android and 25 elsewhere.
                player = new MediaElement
                {
                    Source = _VideoUrl,
                    ShouldAutoPlay = true,
                    ShouldLoopPlayback = true,
                    HeightRequest = 300,
                    WidthRequest = App.ScreenWidth,
                    ShouldShowPlaybackControls = true,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 0, 0, Utility.IsAndroid() == true ? 22 : 25)
                };

                var Title = new Label
                {
                    Text = title,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    TextColor = Colors.White,
                };

                var ExpiryDateLabel = new Label
                {
                    Text = AppResource.ExpiryDate + (expiryDate == null ? null : expiryDate.Value.ToString("MM/dd/yyyy")),
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    TextColor = Colors.White
                };

                InitializeComponent();

                // The three actions are only shown when there is an id, because delete sends that
                // id to the server.
                if (!string.IsNullOrEmpty(id))
                {
                    ActionLayout.Children.Add(Download);
                    ActionLayout.Children.Add(Share);
                    ActionLayout.Children.Add(Delete);
                }

                // The order of the Add calls sets the top-to-bottom order: close, player, title,
                // optional expiry, actions.
                first.Children.Add(Close);

                first.Children.Add(player);

                first.Children.Add(Title);

                // The expiry label needs both the preference flag and a non-null date.
                if (Helpers.GallaVikPreferences.GetIsSunrise() && expiryDate != null)
                {
                    first.Children.Add(ExpiryDateLabel);
                }

                first.Children.Add(ActionLayout);
                Close.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() =>
                    {
                        App.Navigation.RemovePage(this);
                    })
                });

                Delete.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        // The page is removed once the call returns, whichever button the dialog
                        // got.
                        await Deleteicon_Clicked(id);
                        App.Navigation.RemovePage(this);
                    })
                });

                Download.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() =>
                    {
                      Helpers.DownloadHelper.DownloadFile(_VideoUrl);
                    })
                });

                Share.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() =>
                    {
                        DependencyService.Get<IShareContent>().ShareString(_VideoUrl);
                    })
                });

                // Content is assigned last, replacing whatever InitializeComponent set, so the
                // page shows the finished layout.
                Content = first;
            }
            catch (Exception)
            {

            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (player != null)
            {
                // Without this, the auto-playing, looping player would keep playing after
                // navigation away.
                player.Stop();
            }
        }

        /// <summary>
        /// Asks the user to confirm, then sends a GET built from the logged-in user id and this
        /// item id. A non-empty reply counts as success: it shows a toast and sets the shared
        /// Constant.ReloadPage flag.
        /// </summary>
        async Task Deleteicon_Clicked(string id)
        {
            try
            {


                var result = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                {
                    Message = AppResource.DeleteWarning,
                    OkText = AppResource.Delete,
                    CancelText = AppResource.Cancel
                });

                if (result == true)
                {

                    string baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.HideMemorableMomentsForUser;
                    // The loading HUD only appears after confirmation. It is hidden on the success
                    // path, on the empty-reply path and in the catch.
                    UserDialogs.Instance.ShowLoading();
                    var objHeaderModel = GenricHeaderSetting.SetHeader();

                    string Result = await RestApi.Instance.GetAsyncData(new Get_API_Url().HideGalleryForUser(baseUrl, objHeaderModel.UserId, id), true, objHeaderModel);
                    // An empty reply gives no toast and leaves Constant.ReloadPage untouched.
                    if (!string.IsNullOrEmpty(Result))
                    {
                        DependencyService.Get<IToast>().ShowToast(AppResource.VideoDeleteSuccess);
                        Constant.ReloadPage = true;
                    }

                    UserDialogs.Instance.HideHud();

                }

            }
            catch (Exception ex)
            {
                // Hides the HUD on failure so the loading overlay does not stay on screen.
                UserDialogs.Instance.HideHud();
            }
        }
    }
}
