/*
 * Builds a two-tab page, a gallery and an add page, each wrapped in its own NavigationPage with
 * the base bar color. Pressing back sends the enclosing flyout to Home.
 */
using Microsoft.Maui.Graphics;
using System;

namespace GallaVik.Pages.Admin;

public partial class AdminSmileGalleryTabbedPage : TabbedPage
{
	public AdminSmileGalleryTabbedPage()
	{
        if (Helpers.Utility.IsIOS())
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }
        // Sets the shared static App.OurCommTitle according to the flag.
        if (Helpers.Constant.IsSunriseFamilyOrAdmin)
        {
            App.OurCommTitle = AppResource.OurCommunity;

        }
        else
            App.OurCommTitle = AppResource.SmileGallery;
        this.SelectedTabColor = Colors.White;
        this.UnselectedTabColor = Colors.LightGray;

        NavigationPage page = new NavigationPage(new SmileGallary(true));
        page.Title = AppResource.Gallery;
        page.BarBackgroundColor = Color.FromArgb(Helpers.Constant.BaseColor);
        Children.Add(page);

        NavigationPage page2 = new NavigationPage(new SmileGalleryAddPage());
        page2.Title = "+";
        page2.BarBackgroundColor = Color.FromArgb(Helpers.Constant.BaseColor);

        Children.Add(page2);
        BarBackgroundColor = Color.FromArgb(Helpers.Constant.BaseColor);
    }
    protected override bool OnBackButtonPressed()
    {
        try
        {
            // If the grandparent is not a FlyoutPage, the cast throws and is caught, leaving the
            // detail unchanged.
            FlyoutPage fp = (FlyoutPage)this.Parent.Parent;
            fp.Detail = new NavigationPage(new Home())
            {
                BarBackgroundColor = Color.FromArgb(Helpers.Constant.BaseColor),
                HeightRequest = 50
            };
        }
        catch (Exception ex)
        {

        }
        // Returning true consumes every back press, so the default pop never runs.
        return true;
    }

}
