/*
 * Hosts a game inside a full-screen WebView and asks for confirmation before leaving it. The
 * constructor builds the view on the main thread and picks one of two builders by the page URL.
 * SetPuzzle fetches a random image for the logged-in resident and injects it into a bundled HTML
 * template, while SetGame requests a remote game URL and then points the WebView at it. Both
 * builders return an empty WebView on failure. The back button is intercepted so that leaving only
 * happens through the confirmation dialog.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using GallaVik.ApiHandler;
using GallaVik.ResponseModel;
using Controls.UserDialogs.Maui;
using GallaVik.Helpers;
using GallaVik.DependancyService;

namespace GallaVik.Pages
{
    class SmileGamePage : ContentPage
    {
        /// <summary>
        /// Null until the main-thread setup in the constructor has finished building the view.
        /// </summary>
        WebView GameView;
        readonly string PageUrl;
        private LoginDetailsModel LoginDetails;
        /// <summary>
        /// Filled with the API response in SetPuzzle; its MEMORABLEMOMENT decides which image the
        /// puzzle uses.
        /// </summary>
        MEMORABLEMOMENTRequestModel _itemsList;

        public SmileGamePage(string pageurl, string title)
        {
            PageUrl = pageurl;
            Title = title;
            var mainLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,

            };
            // Constructors cannot await, so the async setup is queued here and the page has no
            // content until it completes.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                UserDialogs.Instance.ShowLoading(AppResource.Loading);

                // The match ignores case, so "games/Puzzle.HTML" takes the puzzle path and any
                // other URL goes to SetGame.
                if (pageurl.ToLower().Contains("puzzle.html"))
                {
                    GameView = await SetPuzzle();
                    mainLayout.Children.Add(GameView);
                }
                else
                {
                    GameView = SetGame();
                    mainLayout.Children.Add(GameView);
                }

                Content = mainLayout;
                // The loading overlay stays for a fixed four seconds after the content is set,
                // whether or not the page inside the WebView has loaded.
                await Task.Delay(4000);
                UserDialogs.Instance.HideHud();
            });

        }
        WebView SetGame()
        {
            // When offline, no request is made and the user only sees a toast and a blank view.
            if (Utility.IsInternetConnected())
            {
                // Plain concatenation with no separator added, so a base ending in "/" plus
                // "memory.html" is needed to form a valid path.
                string Url = GallaVikPreferences.GetGameUrl() + PageUrl;
                try
                {
                using (HttpClient client = new HttpClient())
                {
                    // This blocks on .Result until the response arrives. A network error throws
                    // into the catch, but a non-success status code does not throw.
                    using (HttpResponseMessage response = client.GetAsync(Url).Result)
                    {
                        using (HttpContent content = response.Content)
                        {
                            var res = content.ReadAsStringAsync().Result;
                            var webView1Source = new UrlWebViewSource();
                            webView1Source.Url = Url;
                            var GameView = new WebView
                            {
                                Source = webView1Source,
                                HeightRequest = App.ScreenHeight,
                                WidthRequest = App.ScreenWidth
                            };
                            return GameView;
                        }
                    }
                }
                }
                catch (Exception)
                {
                    return new WebView();
                }

            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
                return new WebView();
            }
        }

        async Task<WebView> SetPuzzle()
        {
            try
            {
                LoginDetails = GallaVikPreferences.GetLoginDetails();

                // This relative fallback path is used when the API returns no moment, and it
                // resolves against the BaseUrl set below.
                string imageUrl = "img/berlin.jpg";
                string Url = GallaVikPreferences.GetBaseUrl() + Domain.GetRandomImageFromMMorGallery;
                _itemsList = new MEMORABLEMOMENTRequestModel();
                HeaderModel headerModel = GenricHeaderSetting.SetHeader();
                // Needs stored login details; if they are null, the exception is caught below and
                // a blank view is returned.
                _itemsList = await RestApi.Instance.GetAsyncData_GetApi(new Get_API_Url().GetRandomImageFromMMorGallery(Url, LoginDetails.ResidentId, LoginDetails.FacilityId),true, headerModel, _itemsList);

                if (_itemsList.MEMORABLEMOMENT != null)
                {
                    // Spaces become %20, so "my photo.jpg" becomes "my%20photo.jpg". Other
                    // characters are left unchanged.
                    imageUrl = DomainUrl.PreviewImageUrlForPuzzle() + _itemsList.MEMORABLEMOMENT.Name.Replace(" ", "%20");
                }

                string htmlSource = DependencyService.Get<IFileReader>().GetStream("Puzzle.html");

                // Every "[imageSource]" placeholder in the template receives the same URL.
                htmlSource = htmlSource.Replace("[imageSource]", imageUrl);
                var webView1Source = new HtmlWebViewSource();
                webView1Source.BaseUrl = DependencyService.Get<IBaseUrl>().Get();
                webView1Source.Html = htmlSource;
                return new WebView
                {
                    Source = webView1Source,
                    HeightRequest = App.ScreenHeight,
                    WidthRequest = App.ScreenWidth,
                };
            }
            catch (Exception ex)
            {

                return new WebView();
            }

        }
        protected override bool OnBackButtonPressed()
        {

            bool result = false;
            // The dialog finishes after this method has returned, so its answer cannot change the
            // return value. Leaving the page is done here by PopAsync, and only when the user
            // confirms.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                var response = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                {
                    Message = AppResource.ExitGameWarning,
                    OkText = AppResource.ExitGame,
                    CancelText = AppResource.Cancel

                });
                result = response;
                if (result)
                {
                    await App.Navigation.PopAsync();
                }

            });
            // Always return true because otherwise the default action will silently get executed.
            return true; ;
        }
    }
}
