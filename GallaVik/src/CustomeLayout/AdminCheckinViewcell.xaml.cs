/*
 * Drives one row of the admin check-in list: a checkbox and an engagement-level picker that keep
 * this participant's entry in AdminCheckinPage.postCheckinModelList in step with what the admin
 * selects. Parents are tracked in the flat ParentResidents list, keyed by resident id, and other
 * residents in SharedResidents groups, keyed by division id. Ticking or unticking the box adds or
 * removes the entry, while picking a level updates the entry's LevelId or adds the entry and ticks
 * the box. Two flags let each handler change the other control without the other handler running
 * its list logic, and levels are matched between picker and model by name through
 * AdminCheckinPage.LocalEngagementLevels.
 */
using System;
using System.Linq;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.Pages;
using GallaVik.ResponseModel;

namespace GallaVik.CustomeLayout;

public partial class AdminCheckinViewcell : Microsoft.Maui.Controls.ViewCell
{
	/// <summary>
	/// When false, the next picker selection change is ignored once and the flag resets to true;
	/// the checkbox handler clears it before it fills in a default level.
	/// </summary>
	bool FirePickerChange = true;
	/// <summary>
	/// When false, the checkbox handler skips its list logic; it is cleared while the binding
	/// restores a tick and while the picker handler ticks the box itself.
	/// </summary>
	bool FireCheckChange = true;
	public AdminCheckinViewcell()
	{
		InitializeComponent();

        // Tints the checkbox with the app's base colour.
        chkUser.Color = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor);
	}

    /// <summary>
    /// Restores a selected participant's tick and level name when the row receives its data,
    /// without adding anything to the check-in lists.
    /// </summary>
    protected override void OnBindingContextChanged()
    {
		base.OnBindingContextChanged();
        try
        {
            var viewModel = this.BindingContext as Participants;
            if (viewModel.IsSelected)
            {
                // Suppresses the checkbox handler so that restoring the tick does not toggle the
                // participant's entry.
                FireCheckChange = false;
                chkUser.IsChecked = true;
                if (viewModel.IsEngagementLevelEnabled)
                {
                    if (viewModel.LevelId != null)
                    {
                        // Maps the stored level id back to its name, because the picker items are
                        // level names; for example, LevelId 2 selects the name of the level whose
                        // Id is 2.
                        EngagementLevel engagement = AdminCheckinPage.LocalEngagementLevels.FirstOrDefault(m => m.Id == viewModel.LevelId.Value);
                        (this.engagementPicker as CustomeRenders.CustomPicker).SelectedItem = engagement.Name;
                    }
                }
                FireCheckChange = true;
            }
        }
        catch (System.Exception)
        {
        }

    }


    /// <summary>
    /// Tapping the row flips the checkbox, which in turn runs the checked-changed handler.
    /// </summary>
    void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
    {
        chkUser.IsChecked = !chkUser.IsChecked;
    }

    /// <summary>
    /// Adds the participant to the pending check-in model or removes them from it each time the box
    /// changes, unless FireCheckChange is off.
    /// </summary>
    void chkUser_CheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
    {
        if (FireCheckChange)
        {
            var viewModel = this.BindingContext as Participants;
            // A row with Id -1 is not stored in the model; instead it sends the page a
            // RebindParticipantResidents message carrying its division, IsSelected and parent
            // flags, after setting App.CallMessagingCenter.
            if (viewModel.Id == -1)
            {
                CheckInInfo c = new CheckInInfo()
                {
                    DivisionId = viewModel.DivisionId,
                    IsChecked = viewModel.IsSelected,
                    IsEngagementLevelEnabled = viewModel.IsEngagementLevelEnabled,
                    IsParent = viewModel.IsParent
                };
                App.CallMessagingCenter = true;
                MessagingCenter.Send("AdminCheckinPage", "RebindParticipantResidents", c);
            }
            else
            {
                // Stays null when there are no engagement levels, or when none is chosen and
                // levels are disabled for this participant.
                int? engagementId = default;
                if (AdminCheckinPage.LocalEngagementLevels.Any())
                {
                    if ((this.engagementPicker as CustomeRenders.CustomPicker).SelectedItem != null)
                    {
                        var itemName = (this.engagementPicker as CustomeRenders.CustomPicker).SelectedItem.ToString();
                        if (!string.IsNullOrEmpty(itemName))
                            engagementId = AdminCheckinPage.LocalEngagementLevels.FirstOrDefault(x => x.Name == itemName).Id;
                    }
                    else
                    {
                        if (viewModel.IsEngagementLevelEnabled)
                        {
                            // With no level chosen yet, the first local level becomes the default
                            // and is shown in the picker; FirePickerChange is cleared first so
                            // that this selection does not re-enter the picker handler.
                            var localEngagement = AdminCheckinPage.LocalEngagementLevels.ElementAt(0);
                            FirePickerChange = false;
                            (this.engagementPicker as CustomeRenders.CustomPicker).SelectedItem = localEngagement.Name;
                            engagementId = localEngagement.Id;
                        }
                    }
                }

                // Parents live in the flat ParentResidents list: an existing entry for this
                // resident id means the box was just unticked, so the entry is removed and the
                // picker cleared; otherwise a new entry with the chosen level is added.
                if (viewModel.IsParent)
                {
                    if (AdminCheckinPage.postCheckinModelList.ParentResidents.Select(x=>x.ResidentId).Contains(viewModel.Id))
                    {
                        (this.engagementPicker as CustomeRenders.CustomPicker).SelectedItem = null;
                        var pr=AdminCheckinPage.postCheckinModelList.ParentResidents.SingleOrDefault(x => x.ResidentId == viewModel.Id);
                        AdminCheckinPage.postCheckinModelList.ParentResidents.Remove(pr);

                    }
                    else
                    {
                        AdminCheckinPage.postCheckinModelList.ParentResidents.Add(new ParentActivityCheckIn
                        {
                            ResidentId = viewModel.Id,
                            LevelId = engagementId,
                        });
                    }
                }
                else
                {
                    // Other residents are grouped by division; for example, first ticking resident
                    // 7 in division 3 creates group 3 holding resident 7, and unticking removes
                    // resident 7 and then the group once it is empty.
                    if (AdminCheckinPage.postCheckinModelList.SharedResidents.Select(x => x.DivisionId).Contains(viewModel.DivisionId))
                    {
                        if( AdminCheckinPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.Select(x => x.ResidentId).Contains(viewModel.Id))
                        {
                            (this.engagementPicker as CustomeRenders.CustomPicker).SelectedItem = null;
                            var sr = AdminCheckinPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.FirstOrDefault(x => x.ResidentId == viewModel.Id);
                            AdminCheckinPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.Remove(sr);
                            //remove sharedresident from postcheckin if count==0 Extrasafety
                            if(AdminCheckinPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.Count() == 0)
                            {
                                var sharedResidentItemFound = AdminCheckinPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId); 
                                AdminCheckinPage.postCheckinModelList.SharedResidents.Remove(sharedResidentItemFound);
                            }

                        }
                        else
                        {
                            AdminCheckinPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.Add(new ParentActivityCheckIn
                            {
                                ResidentId = viewModel.Id,
                                LevelId = engagementId,
                            });
                        }
                    }
                    else
                    {
                        AdminCheckinPage.postCheckinModelList.SharedResidents.Add(new SharedActivityCheckIn
                        {
                            DivisionId = viewModel.DivisionId,
                            IsEngagementLevelEnabled = viewModel.IsEngagementLevelEnabled,
                            SharedResidents = new System.Collections.Generic.List<ParentActivityCheckIn>() {
                            new ParentActivityCheckIn{
                                ResidentId = viewModel.Id,
                                LevelId = engagementId,
                            }
                        }
                        });
                    }

                }
            }

        }
    }

    void Picker_SelectedIndexChanged(System.Object sender, System.EventArgs e)
    {
        // Cleared for the whole handler so that ticking the box below does not also run the
        // checkbox handler's add step, which would add a second entry for the same resident.
        FireCheckChange = false;
        if (FirePickerChange)
        {
            try
            {
                // Acts only when levels exist; the chosen name is looked up to get its id.
                if (AdminCheckinPage.LocalEngagementLevels.Any())
                {
                    string itemName = (sender as Picker).SelectedItem.ToString();
                    var engagementId = AdminCheckinPage.LocalEngagementLevels.FirstOrDefault(x => x.Name == itemName).Id;


                    var viewModel = this.BindingContext as Participants;
                    if (viewModel.IsParent)
                    {
                        // An already listed parent just has its LevelId replaced; an unlisted one
                        // is ticked and added with this level, so picking a level also checks the
                        // participant in.
                        if (AdminCheckinPage.postCheckinModelList.ParentResidents.Select(x=>x.ResidentId).Contains(viewModel.Id))
                        {
                            var p = AdminCheckinPage.postCheckinModelList.ParentResidents.SingleOrDefault(x => x.ResidentId == viewModel.Id);
                            p.LevelId = engagementId;
                        }
                        else
                        {
                            (chkUser).IsChecked = true;
                            AdminCheckinPage.postCheckinModelList.ParentResidents.Add(new ParentActivityCheckIn
                            {
                                ResidentId = viewModel.Id,
                                LevelId = engagementId,
                            });
                        }
                    }


                    else
                    {
                        // Applies the same rule within the participant's division group, creating
                        // the group when the division has none yet.
                        if (AdminCheckinPage.postCheckinModelList.SharedResidents.Select(x => x.DivisionId).Contains(viewModel.DivisionId))
                        {
                            if (AdminCheckinPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.Select(x => x.ResidentId).Contains(viewModel.Id))
                            {
                                var s = AdminCheckinPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.FirstOrDefault(x => x.ResidentId == viewModel.Id);
                                s.LevelId = engagementId;

                            }
                            else
                            {
                                (chkUser).IsChecked = true;
                                AdminCheckinPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.Add(new ParentActivityCheckIn
                                {
                                    ResidentId = viewModel.Id,
                                    LevelId = engagementId,
                                });
                            }
                        }
                        else
                        {
                            (chkUser).IsChecked = true;
                            AdminCheckinPage.postCheckinModelList.SharedResidents.Add(new SharedActivityCheckIn
                            {
                                DivisionId = viewModel.DivisionId,
                                IsEngagementLevelEnabled = viewModel.IsEngagementLevelEnabled,
                                SharedResidents = new System.Collections.Generic.List<ParentActivityCheckIn>() {
                            new ParentActivityCheckIn{
                                ResidentId = viewModel.Id,
                                LevelId = engagementId,
                            }
                        }
                            });
                        }
                    }

                }
            }
            catch
            {
            }
        }
        else
        {
            // This change came from the checkbox handler setting a default level, so it is skipped
            // and the flag rearmed for the next real selection.
            FirePickerChange = true;
        }
        // Re-enables the checkbox handler only after all list changes here are done.
        FireCheckChange = true;


    }
}
