/*
 * Shows a review URL full-page in a WebView, with the title chosen by
 * Constant.IsSunriseFamilyOrAdmin. The loading indicator is shown and hidden within the
 * constructor, so it does not cover the page load itself.
 */
using System;
using Mopups.Pages;
using Controls.UserDialogs.Maui;
using GallaVik.Helpers;
using Microsoft.Maui.Controls;
using Application = Microsoft.Maui.Controls.Application;
using Microsoft.Maui.Platform;
using WebView = Microsoft.Maui.Controls.WebView;
namespace GallaVik.Pages;

public partial class smile_Review : ContentPage
{
    public smile_Review(string Review_Url)
    {
        global::Controls.UserDialogs.Maui.UserDialogs.Instance.ShowLoading(null);
        try
        {
            if (Constant.IsSunriseFamilyOrAdmin)
            {
                Title = AppResource.Feedback;
            }
            else
            {
                Title = AppResource.SmileReview;
            }
           
            Padding = Utility.IsAndroid() ? new Thickness(10, 0, 10, 5) : new Thickness(10, 0, 10, 5);
            _ = string.IsNullOrEmpty(Review_Url);
           

            WebView webView;
            webView = new WebView
            {
                Source = new UrlWebViewSource { Url = Review_Url },
                
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            StackLayout layout = new StackLayout();
            layout.Children.Add(webView);

            Content = layout;
        }
        
        catch (Exception)
        {
            //do nothing
        }
        // This runs whether or not the setup above threw.
        global::Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        // The cast assumes a FlyoutPage two levels up. Detail is replaced with a fresh Home page,
        // and returning true stops the system from also navigating.
        FlyoutPage ParentPage = (FlyoutPage)Parent.Parent;
        ParentPage.Detail = new NavigationPage(new Home())
        {
            BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor),
            HeightRequest = 50
        };
        return true;
    }
}
