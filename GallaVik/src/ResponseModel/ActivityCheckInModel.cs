/*
 * Carries the data of an activity check-in: the activity and its date, a comment, the cancel and
 * no-attendance flags, engagement levels, participants by division, other residents, shared
 * divisions and the selected residents as check-in records.
 */
namespace GallaVik.ResponseModel;

public class ActivityCheckInModel
{
    public string Comment { get; set; }

    public bool IsEngagementLevelEnabled { get; set; }

    public int ActivityId { get; set; }

    public string ActivityDate { get; set; }

    public bool NoAttendance { get; set; }

    public bool CancelCheckin { get; set; }

    public List<EngagementLevel> EngagementLevels { get; set; }

    public List<ParticipantModel> ParticipantResidents { get; set; }

    public List<ActivityResident> ActivityResidents { get; set; }

    public List<ActivityResident> OtherResidents { get; set; }

    public List<SharedDivision> SharedDivisions { get; set; }

    public List<ActivityCheckIn> SelectedResidents { get; set; }
}
