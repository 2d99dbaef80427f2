/*
 * List cell for the admin resident directory, and the shared state it drives. Each cell registers
 * itself in the page's static CellList. A tap on a cell either opens messaging for that resident
 * or, for the id -1 row, toggles select-all. The checkbox handler adds or removes the resident's
 * id in the static SelectedResidents set and keeps the all-checkbox in CellList[0] and the
 * multi-send button in step. App.FireCheckChange tells the handler whether a checkbox change came
 * from the user or from the code.
 */
using Microsoft.Maui.Controls.Xaml;
using GallaVik.Helpers;
using GallaVik.Pages;
using GallaVik.ResponseModel;

namespace GallaVik.CustomeLayout;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ResidentDirectoryForAdminViewCell : ViewCell
{
    public ResidentDirectoryForAdminViewCell()
    {
        InitializeComponent();
        chkUser.Color = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor);
        // Registration order decides which cell is CellList[0], and the checkbox handler treats
        // that cell's checkbox as the select-all box.
        ResidentDirectoryMasterPageForAdmin.CellList.Add(this);
        // During the first load, the cell built while the counter is 2 (the third cell) starts
        // highlighted and becomes the tracked highlighted item.
        if (ResidentDirectoryMasterPageForAdmin.InitialLoad && ResidentDirectoryMasterPageForAdmin.LoadedItemCount == 2)
        {
            View.BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor);
            ResidentDirectoryMasterPageForAdmin.oldItem = View;
        }
        ResidentDirectoryMasterPageForAdmin.LoadedItemCount++;
    }

    void PrepareResidents(Object sender, EventArgs args)
    {
        // The tap parameter arrives as an object and is parsed through its string form, so it must
        // hold an integer; -1 marks the select-all row.
        int residentId = Convert.ToInt32((((TappedEventArgs)args).Parameter).ToString());
        if (residentId != -1)
        {
            // Setting IsAllChecked first forces SelectAllNone into its clearing branch, which
            // unchecks every box and hides the multi-send button before a single resident is
            // opened.
            if (ResidentDirectoryMasterPageForAdmin.SelectedResidents.Any())
            {
                ResidentDirectoryMasterPageForAdmin.IsAllChecked = true;
                SelectAllNone();
            }
            ResidentByCommunication res = (ResidentByCommunication)BindingContext;
            View.BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor);
            // Only one row stays highlighted: the previous one is reset to white unless the same
            // row was tapped again.
            if (ResidentDirectoryMasterPageForAdmin.oldItem != null && ResidentDirectoryMasterPageForAdmin.oldItem != View)
            {
                ResidentDirectoryMasterPageForAdmin.oldItem.BackgroundColor = Microsoft.Maui.Graphics.Colors.White;
            }
            ResidentDirectoryMasterPageForAdmin.oldItem = View;
            ResidentDirectoryMasterPageForAdmin.SelectedResidentId = res.Id;
            NavigationPage page = new NavigationPage(new AdminMessagingPage(new Users() { Id = res.Id, Name = res.Name }, false, false, res.Tokens));
            // The cell's ancestor six levels up must be the FlyoutPage, so a change in the visual
            // tree depth breaks this cast.
            App.Navigation = page.Navigation;
            ((FlyoutPage)(this.Parent.Parent.Parent.Parent.Parent.Parent)).Detail = page;
            ((FlyoutPage)(this.Parent.Parent.Parent.Parent.Parent.Parent)).IsPresented = false;

            page.BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor);
        }else{
            if(ResidentDirectoryMasterPageForAdmin.SelectedResidents.Any())
            {
                ResidentDirectoryMasterPageForAdmin.SelectedResidents.Clear();
            }
            SelectAllNone();
        }
    }

    /// <summary>
    /// Toggles between all and none based on IsAllChecked. SelectedResidents is cleared first, so
    /// the select-all branch refills it from AllResidents without duplicates.
    /// </summary>
    public void SelectAllNone()
    {
        var fireCheckChange = App.FireCheckChange;
        // The programmatic IsChecked changes below then reach chkUser_CheckedChanged with the flag
        // off, so they don't change the selection. The caller's flag value is restored afterwards.
        App.FireCheckChange = false;
        ResidentDirectoryMasterPageForAdmin.SelectedResidents.Clear();
        if (ResidentDirectoryMasterPageForAdmin.IsAllChecked)
        {
            foreach (var item in ResidentDirectoryMasterPageForAdmin.CellList)
            {
                item.chkUser.IsChecked = false;
            item.View.BackgroundColor = Microsoft.Maui.Graphics.Colors.White;
            }
            ResidentDirectoryMasterPageForAdmin.IsAllChecked = false;
            ResidentDirectoryMasterPageForAdmin.SendMessageToMulipleButton.IsVisible = false;
        }
        else
        {
            foreach (var item in ResidentDirectoryMasterPageForAdmin.CellList)
            {
                item.chkUser.IsChecked = true;
                item.View.BackgroundColor = Microsoft.Maui.Graphics.Colors.White;
            }
            ResidentDirectoryMasterPageForAdmin.IsAllChecked = true;
            foreach (var item in ResidentDirectoryMasterPageForAdmin.AllResidents)
            {
                ResidentDirectoryMasterPageForAdmin.SelectedResidents.Add(item);
            }
            ResidentDirectoryMasterPageForAdmin.SendMessageToMulipleButton.IsVisible = true;
        }
        App.FireCheckChange = fireCheckChange;
    }

    /// <summary>
    /// When the flag is on, the change came from the user. The flag is turned off while this
    /// handler sets CellList[0]'s checkbox, so that nested change does not re-enter the selection
    /// logic.
    /// </summary>
    private void chkUser_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if (App.FireCheckChange)
        {
            App.FireCheckChange = false;
            ResidentDirectoryMasterPageForAdmin.SelectedResidentId = -1;
            if (ResidentDirectoryMasterPageForAdmin.oldItem != null)
            {
                ResidentDirectoryMasterPageForAdmin.oldItem.BackgroundColor = Microsoft.Maui.Graphics.Colors.White;
            }
            int res = -1;
            // A cell without a binding context, such as the select-all row, keeps -1 and falls
            // through to SelectAllNone.
            if (this.BindingContext != null)
            {
                res = (this.BindingContext as ResidentByCommunication).Id;
            }
            if (res != -1)
            {

                if (ResidentDirectoryMasterPageForAdmin.SelectedResidents.Contains(res))
                {
                    ResidentDirectoryMasterPageForAdmin.SelectedResidents.Remove(res);
                    ResidentDirectoryMasterPageForAdmin.CellList[0].chkUser.IsChecked = false;
                    ResidentDirectoryMasterPageForAdmin.IsAllChecked = false;
                }
                else
                {
                    ResidentDirectoryMasterPageForAdmin.SelectedResidents.Add(res);
                }
                if (ResidentDirectoryMasterPageForAdmin.SelectedResidents.Any())
                {
                    ResidentDirectoryMasterPageForAdmin.SendMessageToMulipleButton.IsVisible = true;
                    // With 3 residents and 2 already selected, ticking the third makes Count 3
                    // equal to 3, so the all-checkbox is ticked as well.
                    if (ResidentDirectoryMasterPageForAdmin.SelectedResidents.Count == ResidentDirectoryMasterPageForAdmin.AllResidents.Count)
                    {
                        ResidentDirectoryMasterPageForAdmin.CellList[0].chkUser.IsChecked = true;
                        ResidentDirectoryMasterPageForAdmin.IsAllChecked = true;
                    }
                }
                else
                {
                    ResidentDirectoryMasterPageForAdmin.SendMessageToMulipleButton.IsVisible = false;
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
            // When the change was made by the code, the box only takes the new value and the
            // selection state is left untouched.
            chkUser.IsChecked = e.Value;
        }
    }
}
