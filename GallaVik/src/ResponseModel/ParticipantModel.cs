/*
 * The residents of one division for an activity, with sharing and engagement flags and the ids of
 * the selected residents.
 */
namespace GallaVik.ResponseModel;

public class ParticipantModel
{
    public string DivisionName { get; set; }

    public bool IsEngagementLevelEnabled { get; set; }

    public int DivisionId { get; set; }

    public bool IsActivityShared { get; set; }

    public IEnumerable<ActivityResident> Residents { get; set; }

    public int[] SelectedResidents { get; set; }
}
