/*
 * A list cell for an admin family-messaging menu. Tapping it either opens a one-to-one messaging
 * page for the bound resident or, for the row tagged -1, toggles every resident's selection. Its
 * checkbox adds or removes the resident in a multi-select set used for group sends. All cells
 * register in the static CellList of SunriseAdminFamilyMessageMasterPage and share that page's
 * static state: SelectedResidents, IsAllChecked, oldItem (the highlighted view),
 * SelectedResidentId and the multi-send button's visibility. CellList[0]'s checkbox is kept in
 * line with "all selected". App.FireCheckChange is turned off around programmatic checkbox changes
 * so the CheckedChanged handler does not rerun its logic for each cell.
 */
using GallaVik.Helpers;
using GallaVik.Pages;
using GallaVik.Pages.Sunrise;
using GallaVik.ResponseModel;
using System.Linq;
using Color = Microsoft.Maui.Graphics.Color;
using Colors = Microsoft.Maui.Graphics.Colors;
namespace GallaVik.CustomeLayout
{
    public partial class SunriseFamilyDirectoryForAdminViewCell : ViewCell
    {

        public SunriseFamilyDirectoryForAdminViewCell()
        {
            InitializeComponent();

            chkUser.Color = Color.FromArgb(Constant.BaseColor);
            // Cells are only added here and never removed, so CellList grows with every cell
            // constructed.
            SunriseAdminFamilyMessageMasterPage.CellList.Add(this);
            // During the initial load, the cell built when LoadedItemCount is 2 (the third cell)
            // starts highlighted and becomes oldItem.
            if (SunriseAdminFamilyMessageMasterPage.InitialLoad && SunriseAdminFamilyMessageMasterPage.LoadedItemCount == 2)
            {
                View.BackgroundColor = Color.FromArgb(Constant.BaseColor);
                SunriseAdminFamilyMessageMasterPage.oldItem = View;
            }
            SunriseAdminFamilyMessageMasterPage.LoadedItemCount++;
        }

        /// <summary>
        /// The tap parameter is parsed as an int: -1 toggles all or none, and any other value opens
        /// messaging. The resident itself comes from BindingContext, not from the parameter.
        /// </summary>
        private void PrepareResidents(object sender, EventArgs args)
        {
            var reciverId = Convert.ToInt32(((TappedEventArgs)args).Parameter.ToString());
            if (reciverId != -1)
            {
                // Forcing IsAllChecked to true makes SelectAllNone take its clearing branch, which
                // unchecks every cell before the single conversation opens.
                if (SunriseAdminFamilyMessageMasterPage.SelectedResidents.Any())
                {
                    SunriseAdminFamilyMessageMasterPage.IsAllChecked = true;
                    App.FireCheckChange = false;
                    SelectAllNone();
                    App.FireCheckChange = true;
                }
                var _selectedResident = BindingContext as ResidentByCommunication;
                View.BackgroundColor = Color.FromArgb(Constant.BaseColor);
                // Only one row stays highlighted: the previous highlight is reset to white unless
                // it is this same view.
                if (SunriseAdminFamilyMessageMasterPage.oldItem != null && SunriseAdminFamilyMessageMasterPage.oldItem != View)
                    SunriseAdminFamilyMessageMasterPage.oldItem.BackgroundColor = Colors.White;

                SunriseAdminFamilyMessageMasterPage.oldItem = View;
                SunriseAdminFamilyMessageMasterPage.SelectedResidentId = _selectedResident.Id;
                var nav = new NavigationPage(new AdminMessagingPage(new Users { Id = _selectedResident.Id, Name = _selectedResident.Name, IsResidentUserExists=_selectedResident.IsResidentUserExists }, false, true, _selectedResident.MobileTokens, _selectedResident.Region));
                nav.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
                // The new stack becomes App.Navigation, and it is shown as Detail of the
                // FlyoutPage six parents up, which assumes that exact nesting.
                App.Navigation = nav.Navigation;
                (Parent.Parent.Parent.Parent.Parent.Parent as FlyoutPage).Detail = nav;
                (Parent.Parent.Parent.Parent.Parent.Parent as FlyoutPage).IsPresented = false;
            }
            else
            {
                // After clearing, SelectAllNone flips to the opposite of the current IsAllChecked
                // state.
                if (SunriseAdminFamilyMessageMasterPage.SelectedResidents.Any())
                {
                    SunriseAdminFamilyMessageMasterPage.SelectedResidents.Clear();
                }
                App.FireCheckChange = false;
                SelectAllNone();
                App.FireCheckChange = true;
            }
        }
        /// <summary>
        /// With FireCheckChange on, this is a user change: it drops the single-resident highlight
        /// and updates the multi-select set.
        /// </summary>
        private void chkUser_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (App.FireCheckChange)
            {
                App.FireCheckChange = false;
                SunriseAdminFamilyMessageMasterPage.SelectedResidentId = -1;
                if (SunriseAdminFamilyMessageMasterPage.oldItem != null)
                    SunriseAdminFamilyMessageMasterPage.oldItem.BackgroundColor = Colors.White;


                int id = -1;
                if (BindingContext != null)
                {
                    id = (BindingContext as ResidentByCommunication).Id;
                }

                // A null BindingContext leaves id at -1, which is handled as the select-all row.
                if (id != -1)
                {
                    // Unchecking any resident also unchecks the select-all box in CellList[0].
                    if (SunriseAdminFamilyMessageMasterPage.SelectedResidents.Contains(id))
                    {
                        SunriseAdminFamilyMessageMasterPage.SelectedResidents.Remove(id);
                        SunriseAdminFamilyMessageMasterPage.CellList[0].chkUser.IsChecked = false;
                        SunriseAdminFamilyMessageMasterPage.IsAllChecked = false;
                    }
                    else
                    {
                        SunriseAdminFamilyMessageMasterPage.SelectedResidents.Add(id);
                    }
                    if (SunriseAdminFamilyMessageMasterPage.SelectedResidents.Any())
                    {
                        SunriseAdminFamilyMessageMasterPage.SendMessageToMulipleButton.IsVisible = true;

                        // Example: with 5 residents, checking the fifth makes the count 5, which
                        // equals AllResidents.Count, so the select-all box is checked too.
                        if (SunriseAdminFamilyMessageMasterPage.SelectedResidents.Count == SunriseAdminFamilyMessageMasterPage.AllResidents.Count)
                        {
                            SunriseAdminFamilyMessageMasterPage.CellList[0].chkUser.IsChecked = true;
                            SunriseAdminFamilyMessageMasterPage.IsAllChecked = true;
                        }
                        
                    }
                    else
                    {
                        SunriseAdminFamilyMessageMasterPage.SendMessageToMulipleButton.IsVisible = false;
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
                // For a programmatic change, the box just re-applies the new value, with no
                // selection bookkeeping.
                chkUser.IsChecked = e.Value;
            }
        }

        /// <summary>
        /// Toggles based on IsAllChecked: unchecks all cells and hides the send button, or checks
        /// all cells, copies AllResidents into SelectedResidents and shows the button. Both
        /// branches reset every row to white.
        /// </summary>
        public void SelectAllNone()
        {
            SunriseAdminFamilyMessageMasterPage.SelectedResidents.Clear();
            if (SunriseAdminFamilyMessageMasterPage.IsAllChecked)
            {
                foreach (var item in SunriseAdminFamilyMessageMasterPage.CellList)
                {
                    item.chkUser.IsChecked = false;
                    (item.View).BackgroundColor = Colors.White;
                }
                SunriseAdminFamilyMessageMasterPage.IsAllChecked = false;
                SunriseAdminFamilyMessageMasterPage.SendMessageToMulipleButton.IsVisible = false;
                SunriseAdminFamilyMessageMasterPage.SelectedResidents.Clear();
            }
            else
            {
                foreach (var item in SunriseAdminFamilyMessageMasterPage.CellList)
                {
                    item.chkUser.IsChecked = true;
                    (item.View).BackgroundColor = Colors.White;
                }
                SunriseAdminFamilyMessageMasterPage.IsAllChecked = true;
                foreach (var resi in SunriseAdminFamilyMessageMasterPage.AllResidents)
                    SunriseAdminFamilyMessageMasterPage.SelectedResidents.Add(resi);
                SunriseAdminFamilyMessageMasterPage.SendMessageToMulipleButton.IsVisible = true;
            }
        }
    }
}
