/*
 * Keeps the check-in page's selection state in step with its checkboxes: three mutually exclusive
 * page-level boxes (all, none, cancel) and a per-division "All" row in the participant list. The
 * Tapped handlers only flip a checkbox. The matching CheckedChanged handler then updates
 * IsSelected and LevelId on the residents, rebuilds postCheckinModelList.ParentResidents or
 * SharedResidents, and assigns a new ItemsSource so the list redraws. UncheckAll clears the
 * sibling boxes under the IsUnckeckInProgress flag, so the CheckedChanged events those changes
 * raise cannot start a second round of unchecking. Parent divisions are recorded in the flat
 * ParentResidents list; other divisions go into SharedResidents, with one entry per DivisionId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using GallaVik.Model;
using GallaVik.ResponseModel;

namespace GallaVik.Pages
{
    public partial class AdminCheckinPage
    {
        /// <summary>
        /// Builds the synthetic "All" row shown at the top of a division group. Its Id of -1 lets
        /// RebindParticipantsDataSource skip it. DivisionId and IsParent come from the group's
        /// first member, which exists because groups produced by a LINQ group-by are never empty.
        /// </summary>
        private Participants GetDefaultItem(IGrouping<string, Participants> group, bool isSelected = false)
        {
            return new Participants() { Name = AppResource.All, Id = -1, DivisionId = group.FirstOrDefault().DivisionId, IsSelected = isSelected, IsParent = group.FirstOrDefault().IsParent };
        }
        private void AllCheckbox_Tapped(object sender, EventArgs e)
        {
            // Toggling IsChecked raises CheckedChanged, so the selection work happens in
            // chkAll_CheckedChanged rather than here.
            chkAll.IsChecked = !chkAll.IsChecked;
        }
        private void chkAll_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Runs before the list is rebuilt. Unchecking None or Cancel fires their handlers,
            // which, when PerformOperation is set, replace ParentResidents with an empty list;
            // doing this first means the list built below survives. It also runs when All is
            // cleared, which empties txtComments.
            UncheckAll("all");
            if (e.Value == true)
            {
                postCheckinModelList.ParentResidents = new List<ParentActivityCheckIn>();
                foreach (var item in activityResidentList)
                {
                    item.IsSelected = true;
                    // Stays null when engagement levels are off, the resident has none, or the
                    // first level name is empty, so the entry is posted without a level.
                    int? levelID = default;
                    if (item.IsEngagementLevelEnabled)
                    {
                        var levelName = item.EngagementLevels?.FirstOrDefault();
                        if (!string.IsNullOrEmpty(levelName))
                        {
                            // Maps the first level name to its Id through LocalEngagementLevels.
                            // item.LevelId is overwritten only when a name is found, so any
                            // earlier value stays otherwise.
                            levelID = LocalEngagementLevels.FirstOrDefault(x => x.Name == levelName).Id;
                            item.LevelId = levelID;
                        }
                    }
                    // Every resident gets exactly one entry, because the list was replaced just
                    // before the loop.
                    postCheckinModelList.ParentResidents.Add(
                        new ParentActivityCheckIn
                        {
                            ResidentId = item.Id,
                            LevelId = levelID
                        });
                }
            }
            else
            {
                // Clearing All drops every parent check-in entry and deselects each resident. This
                // also happens when UncheckAll clears All on behalf of None or Cancel.
                postCheckinModelList.ParentResidents = new List<ParentActivityCheckIn>();
                foreach (var item in activityResidentList)
                {
                    item.IsSelected = false;
                }
            }
            RebindDataSource();
        }
        private void NoneCheckbox_Tapped(object sender, EventArgs e)
        {
            chkNone.IsChecked = !chkNone.IsChecked;
        }
        private void chkNone_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Nothing happens while PerformOperation is false, including when UncheckAll clears
            // this box from another handler.
            if (PerformOperation)
            {
                if (e.Value)
                {
                    UncheckAll("none");
                    // Set after UncheckAll, which empties txtComments, so the note is not wiped.
                    txtComments.Text = AppResource.NoAttendance;
                    //All Residents should be unchecked when none is marked
                    foreach (var temp in activityResidentList)
                    {
                        temp.IsSelected = false;
                    }
                }
                else
                {
                    // Unticking None clears every page-level box and the comment. Residents keep
                    // their IsSelected flags, but ParentResidents is still emptied below.
                    UncheckAll("reset");
                }
                // Runs in both branches, so toggling None either way leaves no parent check-in
                // entries.
                postCheckinModelList.ParentResidents = new List<ParentActivityCheckIn>();
                RebindDataSource();
            }
        }
        private void CancelCheckbox_Tapped(object sender, EventArgs e)
        {
            chkCancel.IsChecked = !chkCancel.IsChecked;
        }
        private void chkCancel_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (PerformOperation)
            {
                if (e.Value)
                {
                    UncheckAll("cancel");
                    // Same order as the None handler: the cancel note is written only after
                    // UncheckAll has cleared the comment box.
                    txtComments.Text = AppResource.ActivityCheckinCanceled;
                    foreach (var temp in activityResidentList)
                    {
                        temp.IsSelected = false;
                    }
                }
                else
                {
                    UncheckAll("reset");
                }
                postCheckinModelList.ParentResidents = new List<ParentActivityCheckIn>();
                RebindDataSource();
            }
        }
        private void UncheckAll(string currentChecked)
        {
            // Setting a box's IsChecked raises its CheckedChanged handler, which may call back in
            // here. The flag makes those nested calls return at once, so only the outer call
            // decides which boxes end up cleared. Example: ticking None clears All,
            // chkAll_CheckedChanged calls UncheckAll("all"), and the flag stops that call from
            // unticking None again.
            if (!IsUnckeckInProgress)
            {
                IsUnckeckInProgress = true;
                switch (currentChecked)
                {
                    case "all":
                        chkNone.IsChecked = false;
                        chkCancel.IsChecked = false;
                        break;
                    case "none":
                        chkAll.IsChecked = false;
                        chkCancel.IsChecked = false;
                        break;
                    case "cancel":
                        chkAll.IsChecked = false;
                        chkNone.IsChecked = false;
                        break;
                    // Clears all three boxes; used when None or Cancel is unticked. A value not
                    // listed here changes no box but still clears the comment.
                    case "reset":
                        chkAll.IsChecked = false;
                        chkNone.IsChecked = false;
                        chkCancel.IsChecked = false;
                        break;
                }
                txtComments.Text = "";
                IsUnckeckInProgress = false;
            }
        }
        private void RebindDataSource()
        {
            // Groups residents by DivisionName and hands the list a new sequence, so its
            // checkboxes redraw from the current IsSelected flags.
            var grouped = from item in activityResidentList
                          group item by item.DivisionName into itemgroup
                          select new Grouping<string, Participants>(itemgroup.Key, itemgroup);
            ActivityResidentsList.ItemsSource = grouped;
        }
        /// <summary>
        /// model.IsChecked is read as the current state of the division's All row: true deselects
        /// everyone in model.DivisionId, false selects them. Parent divisions update
        /// ParentResidents; other divisions update that division's SharedResidents entry.
        /// </summary>
        private void PartiipantsAllCheckbox_Tapped(CheckInInfo model)
        {
            if (model.IsParent)
            {
                if (model.IsChecked)
                {
                    foreach (var item in participantList.Where(c => c.DivisionId == model.DivisionId).ToList())
                    {
                        item.IsSelected = false;
                        item.LevelId = default;
                        // Drops the resident's first entry from ParentResidents.
                        var list = postCheckinModelList.ParentResidents.Where(x => x.ResidentId == item.Id);
                        var parentItem = list.FirstOrDefault();

                        postCheckinModelList.ParentResidents.Remove(parentItem);
                    }
                    RebindParticipantsDataSource(false, model.DivisionId);
                }
                else
                {
                    foreach (var item in participantList.Where(c => c.DivisionId == model.DivisionId).ToList())
                    {
                        // Skips residents already in ParentResidents, so ticking All after
                        // individual picks adds no duplicates; those residents also keep their
                        // current IsSelected and LevelId.
                        if (postCheckinModelList.ParentResidents.Where(x => x.ResidentId == item.Id).Count() == 0)
                        {
                            int? levelID = default;
                            if (item.IsEngagementLevelEnabled)
                            {
                                var levelName = item.EngagementLevels?.FirstOrDefault();
                                if (!string.IsNullOrEmpty(levelName))
                                {
                                    levelID = LocalEngagementLevels.FirstOrDefault(x => x.Name == levelName).Id;
                                }
                                // Unlike the page-level handler, this overwrites LevelId even when
                                // no level is found, leaving it null.
                                item.LevelId = levelID;
                            }
                            item.IsSelected = true;
                            postCheckinModelList.ParentResidents.Add(new ParentActivityCheckIn { ResidentId = item.Id, LevelId = levelID });

                        }
                    }
                    RebindParticipantsDataSource(true, model.DivisionId);
                }
            }
            else
            {
                if (model.IsChecked)
                {
                    // ToList takes a copy first because the loop removes from the same
                    // SharedResidents list, which a live enumeration would not allow.
                    foreach (var sharedResidents in postCheckinModelList.SharedResidents.Where(x => x.DivisionId == model.DivisionId).ToList())
                    {
                        postCheckinModelList.SharedResidents.Remove(sharedResidents);
                    }
                    foreach (var item in participantList.Where(c => c.DivisionId == model.DivisionId).ToList())
                    {
                        item.IsSelected = false;
                        item.LevelId = default;
                    }
                    RebindParticipantsDataSource(false, model.DivisionId);
                }
                else
                {
                    foreach (var item in participantList.Where(c => c.DivisionId == model.DivisionId).ToList())
                    {
                        item.IsSelected = true;
                        int? levelID = default;
                        if (item.IsEngagementLevelEnabled)
                        {
                            var levelName = item.EngagementLevels?.FirstOrDefault();
                            if (!string.IsNullOrEmpty(levelName))
                            {
                                levelID = LocalEngagementLevels.FirstOrDefault(x => x.Name == levelName).Id;
                            }
                            item.LevelId = levelID;
                        }
                        // There is one SharedActivityCheckIn per division: the first resident
                        // creates it and later ones append to it. Example: for division 7 with
                        // residents 4 and 9 and no entry yet, resident 4 creates an entry for 7,
                        // then 9 is added to it.
                        if (postCheckinModelList.SharedResidents.Select(i => i.DivisionId).Contains(model.DivisionId))
                        {
                            // Adds nothing if the resident is already in that division's list.
                            if (postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == model.DivisionId).SharedResidents.Where(p => p.ResidentId == item.Id).Count() == 0)
                            {
                                postCheckinModelList.SharedResidents.FirstOrDefault(x => x.DivisionId == model.DivisionId).SharedResidents.Add(
                                    new ParentActivityCheckIn
                                    {
                                        ResidentId = item.Id,
                                        LevelId = levelID
                                    });
                            }
                        }
                        else
                        {
                            postCheckinModelList.SharedResidents.Add(
                                    new SharedActivityCheckIn
                                    {
                                        DivisionId = model.DivisionId,
                                        IsEngagementLevelEnabled = model.IsEngagementLevelEnabled,
                                        SharedResidents = new List<ParentActivityCheckIn> { new ParentActivityCheckIn
                                        {
                                            ResidentId = item.Id,
                                            LevelId = levelID
                                        } }
                                    });

                        }
                    }
                    RebindParticipantsDataSource(true, model.DivisionId);
                }
            }
        }
        private void RebindParticipantsDataSource(bool isSelected, int divId)
        {
            // The query is deferred, so it runs once for the loop below and again when the list
            // reads ItemsSource. Each run builds new groups and new All rows.
            var grouped = from item in participantList
                          group item by item.DivisionName into itemgroup
                          select new Grouping<string, Participants>(itemgroup.Key, itemgroup, GetDefaultItem(itemgroup, GetSelectedFlag(itemgroup, divId, isSelected)));

            foreach (var item in grouped)
            {
                // Id -1 excludes the All row. For a group with real members, the inner loop sets
                // IsSelected on the group's members from division divId and fills LevelId from the
                // first engagement level name, whether isSelected is true or false.
                foreach (var temp in item.Where(x => x.Id != -1))
                {
                    foreach (var member in item.Where(d => d.DivisionId == divId))
                    {
                        member.IsSelected = isSelected;
                        if (member.IsEngagementLevelEnabled)
                        {
                            var levelName = member.EngagementLevels?.FirstOrDefault();
                            if (!string.IsNullOrEmpty(levelName))
                            {
                                member.LevelId = LocalEngagementLevels.FirstOrDefault(x => x.Name == levelName).Id;
                            }
                        }
                    }
                }
            }
            ParticipantResidentsList.ItemsSource = grouped;
        }
        private bool GetSelectedFlag(IGrouping<string, Participants> group, int divisionId, bool isSelected)
        {
            // A group is matched to a division through its first member, because groups are keyed
            // by DivisionName rather than by DivisionId.
            if (group.FirstOrDefault().DivisionId == divisionId)
                return isSelected;
            return false;
        }
    }
}
