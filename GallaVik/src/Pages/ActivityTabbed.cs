/*
 * Sets up a two-tab activities page where each tab wraps its own page in a NavigationPage, with
 * the title chosen by a preference flag and colours taken from a shared base colour. Setup errors
 * become a toast, and the back button goes to Home.
 */
using Microsoft.Maui.Controls.Xaml;
using GallaVik.Helpers;

namespace GallaVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityTabbed : TabbedPage
    {
        public ActivityTabbed()
        {
            try
            {
                if (Utility.IsIOS())
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                if (GallaVikPreferences.GetIsSunrise())
                {
                    Title = AppResource.Activities;
                }
                else
                {
                    Title = AppResource.SmileActivities;
                }

                SelectedTabColor = Colors.White;
                UnselectedTabColor = Colors.LightGray;

                NavigationPage upcoming = new NavigationPage(new UpComingEventsPage());
                upcoming.Title = AppResource.Upcoming;
                upcoming.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
                // Tabs appear in the order they are added, so Upcoming comes before Attended.
                Children.Add(upcoming);

                NavigationPage attended = new NavigationPage(new AttendedActivities());
                attended.Title = AppResource.Attended;
                attended.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
                Children.Add(attended);

                BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
                
            }
            catch (Exception ex)
            {
                // Tabs added before a failure stay in place, so the page may be left with fewer
                // tabs.
                Controls.UserDialogs.Maui.UserDialogs.Instance.ShowToast(ex.Message);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                Utility.PageNavigator(new Home());
            }
            catch (Exception)
            {
            }
            // Returning true marks the press as handled, so default back navigation never runs,
            // even if going Home failed.
            return true;
        }
    }
}
