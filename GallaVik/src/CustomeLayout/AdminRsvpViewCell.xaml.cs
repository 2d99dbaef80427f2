/*
 * Row cell for the admin RSVP list, with a checkbox that can also be toggled by tapping the row.
 * Ticking or unticking adds or removes the bound Participants resident in the static
 * AdminRsvpPage.postCheckinModelList. Parent residents go into a flat ParentResidents list, and
 * other residents are grouped by DivisionId under SharedResidents, one group per division. Every
 * cell writes to that one static object, so it holds the whole page's selection rather than
 * per-cell state.
 */
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.Pages.Admin;
using GallaVik.ResponseModel;
using Plugin.Maui.Audio;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace GallaVik.CustomeLayout;

public partial class AdminRsvpViewCell : ViewCell
{
   
    public AdminRsvpViewCell()
    {
        InitializeComponent();

        chkUser.Color = Color.FromArgb(Constant.BaseColor);
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        try
        {            
            // This only ever ticks the box, so a row that is not preselected keeps the check state
            // the control already has. A BindingContext that is not Participants makes the cast
            // null, and the exception is caught and ignored.
            if ((BindingContext as Participants).IsSelected)
            {
                // Setting this raises chkUser_CheckedChanged with Value true while IsSelected is
                // still true, so that handler leaves postCheckinModelList untouched.
                chkUser.IsChecked=true;
            }
        }
        catch (Exception ex)
        {
        }
    }

    private void TapGestureRecognizer_Tapped(object sender,EventArgs ea)
    {
        // Flipping IsChecked raises chkUser_CheckedChanged, so a row tap and a direct checkbox
        // click go through the same handler.
        chkUser.IsChecked = !chkUser.IsChecked;
    }

    private void chkUser_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {         
        Participants model = BindingContext as Participants;

        // Unticking a preselected resident clears its preselection so the toggle below removes it.
        if (model.IsSelected && !e.Value)
        {
            model.IsSelected = false;
        }

        // Preselected rows that stay ticked skip the bookkeeping. Any other change toggles
        // membership: a resident already present is removed and an absent one is added, whatever
        // e.Value is.
        if (!model.IsSelected)
        {
            var viewModel = BindingContext as Participants;

            // LevelId stays null for every entry this cell creates.
            int? LevelId = default(int?);

            if (viewModel.IsParent)
            {
                // ParentResidents entries are matched by ResidentId against the participant's Id.
                if (AdminRsvpPage.postCheckinModelList.ParentResidents.Select(x => x.ResidentId).Contains(model.Id))
                {
                    AdminRsvpPage.postCheckinModelList.ParentResidents.Remove(AdminRsvpPage.postCheckinModelList.ParentResidents.SingleOrDefault(x => x.ResidentId == model.Id));
                }
                else
                {
                    
                    AdminRsvpPage.postCheckinModelList.ParentResidents.Add(new Model.ParentActivityCheckIn() { ResidentId = model.Id ,LevelId = LevelId,Name = model.Name });
                }                                     
            }            
            else
            {
                // If no group exists yet for this DivisionId, the else branch creates one holding
                // just this resident.
                if (AdminRsvpPage.postCheckinModelList.SharedResidents.Select(x=>x.DivisionId).Contains(viewModel.DivisionId))
                {
                    if (AdminRsvpPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.Select(x => x.ResidentId).Contains(model.Id))
                    {
                        AdminRsvpPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.Remove(AdminRsvpPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.FirstOrDefault(x => x.ResidentId == model.Id));

                        // Emptied groups are dropped. For example, a division 5 group holding only
                        // resident 7 loses that entry when 7 is unticked, and then the group
                        // itself is removed.
                        if(AdminRsvpPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.Count() == 0)
                        {
                            AdminRsvpPage.postCheckinModelList.SharedResidents.Remove(AdminRsvpPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId));
                        }                        
                    }
                    else
                    {
                        AdminRsvpPage.postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == viewModel.DivisionId).SharedResidents.Add(new Model.ParentActivityCheckIn() { ResidentId = model.Id,LevelId = LevelId ,Name = model.Name}); 
                    }
                }
                else
                {                    
                    AdminRsvpPage.postCheckinModelList.SharedResidents.Add(new Model.SharedActivityCheckIn()
                    { 
                        DivisionId = viewModel.DivisionId, SharedResidents = new List<Model.ParentActivityCheckIn>() 
                        {new Model.ParentActivityCheckIn() 
                            { 
                                ResidentId = model.Id ,LevelId = LevelId,Name = model.Name
                            }
                        } 
                    });
                }
            }
        }                            
    }
}
