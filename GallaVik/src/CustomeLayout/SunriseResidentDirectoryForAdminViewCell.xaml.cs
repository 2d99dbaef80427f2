/*
 * List cell for an admin resident-messaging directory with two modes: tapping a row opens a
 * one-to-one messaging page in the flyout detail, while checkboxes build a multi-resident
 * selection for a group send. State is shared through static members of
 * Pages.Sunrise.SunriseAdminResidentMessageMasterPage: CellList holds every cell built, with
 * CellList[0] used as the select-all row, SelectedResidents and AllResidents hold ids, and oldItem
 * is the highlighted view. App.FireCheckChange keeps programmatic checkbox changes from re-running
 * the selection logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace GallaVik.CustomeLayout;

public partial class SunriseResidentDirectoryForAdminViewCell : ViewCell
{
	public SunriseResidentDirectoryForAdminViewCell()
	{
		InitializeComponent();
		chkUser.Color = Color.FromArgb(Constant.BaseColor);
		// Every cell registers itself so SelectAllNone can reach all checkboxes; index 0 is the
		// first cell built.
		Pages.Sunrise.SunriseAdminResidentMessageMasterPage.CellList.Add(this);
		// During the first load, only the cell built while LoadedItemCount is 2 starts highlighted
		// and becomes oldItem; the counter increments after this check.
		if (Pages.Sunrise.SunriseAdminResidentMessageMasterPage.InitialLoad && Pages.Sunrise.SunriseAdminResidentMessageMasterPage.LoadedItemCount == 2)
		{
			View.BackgroundColor = Color.FromArgb(Constant.BaseColor);
			Pages.Sunrise.SunriseAdminResidentMessageMasterPage.oldItem = View;
		}
		Pages.Sunrise.SunriseAdminResidentMessageMasterPage.LoadedItemCount++;
    }
    void PrepareResidents(object sender, EventArgs args)
    {
        int res = Convert.ToInt32((args as TappedEventArgs).Parameter.ToString());
        // A parameter of -1 makes the tap toggle select-all/none; any other value opens a single
        // resident's conversation.
        if (res != -1)
        {
            // Opening one resident discards any multi-selection: forcing IsAllChecked true makes
            // SelectAllNone take its clearing branch.
            if (Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidents.Any())
            {
                Pages.Sunrise.SunriseAdminResidentMessageMasterPage.IsAllChecked = true;
                SelectAllNone();
            }
            ResidentByCommunication selectedOption = BindingContext as ResidentByCommunication;
            View.BackgroundColor = Color.FromArgb(Constant.BaseColor);
            if (Pages.Sunrise.SunriseAdminResidentMessageMasterPage.oldItem != null && Pages.Sunrise.SunriseAdminResidentMessageMasterPage.oldItem != View)
            {
                Pages.Sunrise.SunriseAdminResidentMessageMasterPage.oldItem.BackgroundColor = Colors.White;
            }
            Pages.Sunrise.SunriseAdminResidentMessageMasterPage.oldItem = View;
            // The id comes from the bound ResidentByCommunication; the tap parameter only decides
            // which branch runs.
            Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidentId = selectedOption.Id;

            NavigationPage page = new NavigationPage(new Pages.AdminMessagingPage(new Users()
            {
                Id = selectedOption.Id,
                Name = selectedOption.Name,
                IsResidentUserExists = selectedOption.IsResidentUserExists
            }, false, true, selectedOption.MobileTokens, selectedOption.Region));
            page.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
            // The FlyoutPage is reached six parents up, so this depends on the cell's nesting
            // depth; the flyout is closed after the detail is swapped.
            App.Navigation = page.Navigation;
           (Parent.Parent.Parent.Parent.Parent.Parent as FlyoutPage).Detail = page;
            (Parent.Parent.Parent.Parent.Parent.Parent as FlyoutPage).IsPresented = false;
            page.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
        }
        else
        {
            if (Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidents.Any())
            {
                Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidents.Clear();
            }
            SelectAllNone();
        }
    }
    void chkUser_CheckedChanged(object sender, CheckedChangedEventArgs e)
	{
		// True means a user-driven change: the flag is cleared while the selection logic runs, so
		// boxes set programmatically below don't recurse, then restored at the end.
		if (App.FireCheckChange)
		{
            App.FireCheckChange = false;
            // Checking a box leaves single-resident mode: the selected id resets to -1 and the
            // highlighted row turns white.
            Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidentId = -1;
            if (Pages.Sunrise.SunriseAdminResidentMessageMasterPage.oldItem != null)
            {
                Pages.Sunrise.SunriseAdminResidentMessageMasterPage.oldItem.BackgroundColor = Colors.White;
            }
            int res = -1;
            if (BindingContext != null)
            {
                res = (BindingContext as ResidentByCommunication).Id;
            }
            if (res != -1)
            {
                // Membership is toggled rather than read from e.Value, so SelectedResidents must
                // stay in step with the boxes; removing any id unchecks the select-all box.
                if (Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidents.Contains(res))
                {
                    Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidents.Remove(res);
                    Pages.Sunrise.SunriseAdminResidentMessageMasterPage.CellList[0].chkUser.IsChecked = false;
                    Pages.Sunrise.SunriseAdminResidentMessageMasterPage.IsAllChecked = false;
                }
                else
                {
                    Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidents.Add(res);
                }
                if (Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidents.Any())
                {
                    Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SendMessageToMulipleButton.IsVisible = true;
                    if (Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidents.Count == Pages.Sunrise.SunriseAdminResidentMessageMasterPage.AllResidents.Count)
                    {
                        Pages.Sunrise.SunriseAdminResidentMessageMasterPage.CellList[0].chkUser.IsChecked = true;
                        Pages.Sunrise.SunriseAdminResidentMessageMasterPage.IsAllChecked = true;
                    }
                }
                else
                {
                    Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SendMessageToMulipleButton.IsVisible = false;
                }
            }
            else
            {
                SelectAllNone();
            }
            App.FireCheckChange = true;
        }
        else
        {
            // When suppressed, the handler only reapplies the incoming value and touches no
            // selection state.
            chkUser.IsChecked = e.Value;
        }
    }

    /// <summary>
    /// Toggles between none and all based on IsAllChecked, not on the clicked box's state.
    /// </summary>
    public void SelectAllNone()
    {
        Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidents.Clear();
        if (Pages.Sunrise.SunriseAdminResidentMessageMasterPage.IsAllChecked)
        {
            // Reached from a tap, FireCheckChange may still be true here, so each uncheck can run
            // the handler and re-add that cell's id; the second Clear below discards those.
            foreach (var item in Pages.Sunrise.SunriseAdminResidentMessageMasterPage.CellList)
            {
                item.chkUser.IsChecked = false;
                item.View.BackgroundColor = Colors.White;
            }
            Pages.Sunrise.SunriseAdminResidentMessageMasterPage.IsAllChecked = false;
            Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SendMessageToMulipleButton.IsVisible = false;
            Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidents.Clear();
        }
        else
        {
            // Handler runs are suppressed while every box is checked, and the caller's flag value
            // is restored afterwards.
            var fireCheckChange = App.FireCheckChange;
            App.FireCheckChange = false;
            foreach (var item in Pages.Sunrise.SunriseAdminResidentMessageMasterPage.CellList)
            {
                item.chkUser.IsChecked = true;
                item.View.BackgroundColor = Colors.White;
            }
            App.FireCheckChange = fireCheckChange;
            Pages.Sunrise.SunriseAdminResidentMessageMasterPage.IsAllChecked = true;
            foreach (var userId in Pages.Sunrise.SunriseAdminResidentMessageMasterPage.AllResidents)
            {
                Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SelectedResidents.Add(userId);
            }
            Pages.Sunrise.SunriseAdminResidentMessageMasterPage.SendMessageToMulipleButton.IsVisible = true;
        }
    }
}
