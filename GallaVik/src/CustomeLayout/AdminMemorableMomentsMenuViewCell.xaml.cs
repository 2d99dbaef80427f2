/*
 * List cell for a resident menu that highlights the tapped row and swaps the flyout's detail to
 * that resident's memorable-moments page. Selection state is kept in static members of
 * Pages.AdminMemorableMomentsMenu: InitialLoad makes the first cell built start highlighted,
 * oldItem holds the highlighted view so the previous one can be reset to white, and
 * SelectedResidentId with ResidentList supplies the resident's name. The hosting FlyoutPage is
 * reached six parents up the visual tree.
 */
using System;
using System.Linq;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace GallaVik.CustomeLayout;

public partial class AdminMemorableMomentsMenuViewCell : ViewCell
{
	public AdminMemorableMomentsMenuViewCell()
    {
        InitializeComponent();
        if (Pages.AdminMemorableMomentsMenu.InitialLoad)
        {
            Pages.AdminMemorableMomentsMenu.InitialLoad = false;
            View.BackgroundColor = Color.FromArgb(Constant.BaseColor);
            Pages.AdminMemorableMomentsMenu.oldItem = View;
        }
    }
    void SelectResident(object sender, EventArgs args)
    {
        var res=Convert.ToInt32((args as TappedEventArgs).Parameter.ToString());        
        Pages.AdminMemorableMomentsMenu.SelectedResidentId = res;
        View.BackgroundColor = Color.FromArgb(Constant.BaseColor);
        if (Pages.AdminMemorableMomentsMenu.oldItem != null && Pages.AdminMemorableMomentsMenu.oldItem != View)
        {
            Pages.AdminMemorableMomentsMenu.oldItem.BackgroundColor = Colors.White;
        }
        Pages.AdminMemorableMomentsMenu.oldItem = View;

        // FirstOrDefault gives null when no resident in ResidentList has the tapped id, and
        // reading Name would then throw.
        NavigationPage page = new NavigationPage(new Pages.MemorableMomentTabbed(Pages.AdminMemorableMomentsMenu.ResidentList.FirstOrDefault(x => x.Id == Pages.AdminMemorableMomentsMenu.SelectedResidentId).Name));
        App.Navigation = page.Navigation;
        (Parent.Parent.Parent.Parent.Parent.Parent as FlyoutPage).Detail = page;
        (Parent.Parent.Parent.Parent.Parent.Parent as FlyoutPage).IsPresented = false;
        page.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
    }
}
