/*
 * Row cell for the resident list in the life-story flyout menu. Static fields on
 * LifestoryMasterPage track the highlighted row and the selected resident across all cells.
 * Tapping a row highlights it, turns the previous row white, and opens that resident's bio as the
 * flyout's detail page.
 */
using System;
using System.Linq;
using GallaVik.Helpers;
using GallaVik.Pages;
using GallaVik.Pages.Sunrise;
using GallaVik.ResponseModel;
using Microsoft.Maui.Controls;

namespace GallaVik.CustomeLayout;

public partial class LifestoryMasterViewCell : ViewCell
{

    public LifestoryMasterViewCell()
    {
        InitializeComponent();

        // Only the first cell built while InitialLoad is set starts highlighted, because clearing
        // the flag leaves later cells plain.
        if (LifestoryMasterPage.InitialLoad)
        {
            LifestoryMasterPage.InitialLoad = false;
            View.BackgroundColor = Color.FromArgb(Constant.BaseColor);
            LifestoryMasterPage.oldItem = View;
        }
    }

    void SelectResident(System.Object sender, EventArgs args)
    {
        // The tap parameter carries the resident Id as text.
        LifestoryMasterPage.SelectedResidentId = Convert.ToInt32((args as TappedEventArgs).Parameter.ToString());

        View.BackgroundColor = Color.FromArgb(Constant.BaseColor);
        if (LifestoryMasterPage.oldItem != null && LifestoryMasterPage.oldItem != View)
        {
            LifestoryMasterPage.oldItem.BackgroundColor = Colors.White;
        }

        LifestoryMasterPage.oldItem = View;

        NavigationPage page = new NavigationPage(new ResidentBio(LifestoryMasterPage.ResidentList.FirstOrDefault(x => x.Id == LifestoryMasterPage.SelectedResidentId).Name,
            LifestoryMasterPage.SelectedResidentId));
        // Six Parent steps up reach the FlyoutPage hosting this list. Its Detail is replaced with
        // the new page and the menu is closed.
        App.Navigation = page.Navigation;

        (this.Parent.Parent.Parent.Parent.Parent.Parent as FlyoutPage).Detail = page;
        (this.Parent.Parent.Parent.Parent.Parent.Parent as FlyoutPage).IsPresented = false;

        page.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
    }
}
