/*
 * Shows a street-level view of a named landmark in a WebView. The constructor queues all of its
 * work on the main thread, so the page starts empty and is filled in later. The title picks the
 * camera heading and pitch, and for two titles also replaces the coordinates. SetVirtualImage then
 * downloads an HTML template and puts those values into it, while a loading indicator covers the
 * work.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using GallaVik.ResponseModel;

namespace GallaVik.Pages;

internal class SmileVirtualTour : ContentPage
{
    private WebView VirtualView;

    /// <summary>
    /// These defaults match the template text that SetVirtualImage searches for, so a title with no
    /// case below leaves the template's heading and pitch unchanged.
    /// </summary>
    private string heading = "165";

    private string pitch = "0";

    public SmileVirtualTour(string lat, string lon, string title)
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(async delegate
            {
                global::Controls.UserDialogs.Maui.UserDialogs.Instance.ShowLoading(AppResource.Loading);
                base.Title = title;
                StackLayout stackLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Titles are matched in lower case, so capitalisation does not matter but spelling
                // does. Example: "Mount Rushmore" becomes "mount rushmore", which gives heading
                // "-30" and pitch "30" and keeps the lat and lon that were passed in.
                switch (title.ToLower())
                {
                case "statue of liberty":
                    lat = "40.6895";
                    lon = "-74.0449";
                    heading = "210";
                    pitch = "30";
                    break;
                case "gateway arch":
                    heading = "0";
                    break;
                case "lincoln memorial":
                    heading = "95";
                    break;
                case "washington monument":
                    heading = "120";
                    break;
                case "mount rushmore":
                    heading = "-30";
                    pitch = "30";
                    break;
                case "little bighorn battlefield national monument":
                    heading = "0";
                    break;
                case "jefferson memorial":
                    heading = "200";
                    pitch = "20";
                    break;
                case "fort mchenry":
                    heading = "70";
                    pitch = "20";
                    break;
                case "uss arizona memorial":
                    lat = "21.3671";
                    lon = "-157.9390";
                    heading = "70";
                    pitch = "10";
                    break;
                }
                try
                {
                    VirtualView = SetVirtualImage(lat, lon, heading, pitch);
                }
                catch (Exception)
                {
                    // If the download or the template fill throws, the indicator is hidden and the
                    // page is left without content.
                    global::Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                    return;
                }
                stackLayout.Children.Add(VirtualView);
                base.Content = stackLayout;
                // The indicator stays up for a fixed four seconds after the view is attached,
                // whenever the HTML finishes rendering.
                await Task.Delay(4000);
                global::Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            });
        }
        catch (Exception)
        {
        }
    }

    private WebView SetVirtualImage(string lat, string lon, string heading, string pitch)
    {
        // The template address is the stored base URL joined to a fixed path, and the call waits
        // synchronously on Result.
        string source = Helpers.GallaVikPreferences.GetGame_PlaceBaseUrl() + Helpers.Domain.GetplacesUrl;
        using HttpClient httpClient = new HttpClient();
        using HttpResponseMessage httpResponseMessage = httpClient.GetAsync(source).Result;
        using HttpContent httpContent = httpResponseMessage.Content;
        string text = httpContent.ReadAsStringAsync().Result;
        HtmlWebViewSource htmlWebViewSource = new HtmlWebViewSource();
        // This is plain text substitution, so each placeholder must appear in the template exactly
        // as written here, spacing included.
        text = text.Replace("[lati]", lat);
        text = text.Replace(" [long]", lon);
        text = text.Replace("heading: 165", "heading: " + heading);
        text = text.Replace("pitch: 0", "pitch: " + pitch);
        // Using the fetched address as BaseUrl lets relative references inside the HTML resolve
        // against it.
        htmlWebViewSource.BaseUrl = source;
        htmlWebViewSource.Html = text;
        WebView obj = new WebView
        {
            Source = htmlWebViewSource
        };
        obj.HeightRequest = App.ScreenHeight;
        obj.WidthRequest = App.ScreenWidth;
        return obj;
    }

    protected override bool OnBackButtonPressed()
    {
        try
        {
            // Returning true consumes the hardware back press. The pop is not awaited, so the
            // catch only sees exceptions thrown synchronously.
            Application.Current.MainPage.Navigation.PopAsync();
        }
        catch (Exception)
        {
        }
        return true;
    }
}
