/*
 * Builds a tabbed page of image, audio and video tabs, each wrapped in its own NavigationPage with
 * the base bar colour, and sets the shared App.MMTitle before the tabs are created. A fourth "+"
 * tab for adding is added only for users who are not family users or whose permissions allow
 * adding. The back button leaves for the Home page instead of popping.
 */
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace GallaVik.Pages;

public partial class MemorableMomentTabbed : TabbedPage
{
    public MemorableMomentTabbed(string name = "")
    {
        // On iOS only, the outer navigation bar is hidden; each tab still shows the bar of its own
        // NavigationPage.
        if (Utility.IsIOS())
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }

        // A non-empty name always wins; otherwise the title depends on the IsSunriseFamilyOrAdmin
        // flag.
        if (!string.IsNullOrEmpty(name))
        {
            App.MMTitle = name;
        }
        else
        {
            if (Constant.IsSunriseFamilyOrAdmin)
            {
                App.MMTitle = AppResource.OurMoments;
            }
            else
            {
                App.MMTitle = AppResource.MemorableMoments;
            }
        }

        SelectedTabColor = Colors.White;
        UnselectedTabColor = Colors.LightGray;

        var page = new NavigationPage(new MemorableMoment());
        if (Constant.IsSunriseFamilyOrAdmin)
        {
            page.Title = AppResource.Photo;
        }
        else
        {
            page.Title = AppResource.Image;
        }

        page.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
        Children.Add(page);

        var page1 = new NavigationPage(new MemorableMomentAudio());
        page1.Title = AppResource.Audio;
        page1.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
        Children.Add(page1);

        var page2 = new NavigationPage(new MemorableMomentVedio());
        page2.Title = AppResource.Video;
        page2.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
        Children.Add(page2);

        LoginDetailsModel loginDetails = GallaVikPreferences.GetLoginDetails();
        // A family user whose UserPermission is null gets no "+" tab.
        if (!GallaVikPreferences.GetIsFamilyUser() 
        || (loginDetails.UserPermission != null && loginDetails.UserPermission.CanAdd))
        {
            var page3 = new NavigationPage(new MemorableMomentAddSection());
            page3.Title = "+";
            page3.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
            Children.Add(page3);
        }


        BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
    }

	protected override bool OnBackButtonPressed()
	{
        try
        {
            // Navigation errors are ignored, and returning true stops the default back handling
            // either way.
            Utility.PageNavigator(new Home());
        }
        catch (Exception)
        {
        }
        
        return true;
    }
}
