/*
 * Shows announcements and the menu in two tabs, each with its own navigation stack, and turns the
 * back button into a switch back to Home.
 */
using GallaVik.Helpers;

namespace GallaVik.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuAnnouncementTabbedPage : TabbedPage
	{
		public MenuAnnouncementTabbedPage()
		{
			NavigationPage.SetHasBackButton(this, false);
			Title = AppResource.BulletinBoard;

			var announcementPage = new NavigationPage(new NewsLettersEventPage(false))
			{
				Title = AppResource.Announcements
			};
			Children.Add(announcementPage);

			var menuItemEvent = new NavigationPage(new MenuItemEventPage(false))
			{
				Title = AppResource.Menu
			};
			Children.Add(menuItemEvent);
			BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
		}

		protected override bool OnBackButtonPressed()
		{
			try
			{
				// Assumes this page sits in a NavigationPage inside a FlyoutPage; any other parent
				// throws, and the empty catch ignores it.
				var _parent = (FlyoutPage)Parent.Parent;

				var detailnav = new NavigationPage(new Home())
				{
					BarBackgroundColor = Color.FromArgb(Constant.BaseColor)
				};
				detailnav.HeightRequest = 50;
				_parent.Detail = detailnav;
			}
			catch (Exception)
			{
			}

			// Returning true consumes the back press, even when the swap failed.
			return true;
		}
	}
}
