/*
 * A tabbed directory page with a single "All Residents" tab, no back button and a fixed bar
 * colour. Like ResidentBio, it handles the hardware back button by putting a new Home
 * NavigationPage into the parent FlyoutPage's Detail and consuming the press.
 */
using System;
using GallaVik.Pages;
using GallaVik.Pages.Resident;

namespace GallaVik.Pages
{
    public class ResidentDirectoryTabbedPage : TabbedPage
    {
        public ResidentDirectoryTabbedPage()
        {
            NavigationPage.SetHasBackButton(this, false);
            Title = "Resident Directory";

            var First = new AllResidentDirectory();
            First.Title = "All Residents";
            Children.Add(First);

           
            BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb("#b770db");

        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Needs the page to be inside a NavigationPage inside a FlyoutPage; a failed cast
                // is caught and the press is still consumed.
                FlyoutPage flyoutPage = (FlyoutPage)Parent.Parent;
                NavigationPage navigationPage = new NavigationPage(new Home()) { BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb("#b770db") };
                navigationPage.HeightRequest = 50;
                flyoutPage.Detail = navigationPage;
            }
            catch (Exception ex)
            {

                return true;
            }


            return true;

        }


    }
}
