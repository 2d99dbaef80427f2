// Stands in for the web server's activity tables: activity types (Mind/Body/Spirit with colours), engagement levels,
// check-ins per activity occurrence, RSVPs, and the profile's message preferences. Seeded from the seed.json keys
// MoreActivities, ActivityTypes, EngagementLevels, CheckIns and MessagePreferences; RSVPs and edits are posted at run time.
namespace SmileServer
{
    public partial class Store
    {
        /// <summary>Seed only: extra activities (past ones with check-ins, community-wide ones with DivisionId 0).
        /// They are added to Activities as the seed is read (this key comes after "Activities" in seed.json),
        /// so Store.Load computes their times like the others.</summary>
        public List<Activity> MoreActivities { get => new(); set => Activities.AddRange(value ?? new()); }

        public List<ActivityType> ActivityTypes { get; set; } = new();
        public List<EngagementLevel> EngagementLevels { get; set; } = new();
        public List<CheckInRecord> CheckIns { get; set; } = new();
        public List<MessagePreference> MessagePreferences { get; set; } = new();

        // Posted at run time
        public List<RsvpRecord> Rsvps { get; set; } = new();
        /// <summary>UserId → chosen MessagePreferences index (UpdateUser's EmailNotificationId).</summary>
        public Dictionary<int, int> EmailNotifications { get; set; } = new();

        /// <summary>What an id sent as "residentId" stands for, read by the caller's role:
        /// admin/staff send a division id (all its residents), others a resident id of their own;
        /// a family user's division id (before the resident picker) means their relatives in it.</summary>
        public ActivityScope ScopeFor(User caller, int id)
        {
            var division = Divisions.FirstOrDefault(d => d.Id == id && d.FacilityId == caller.FacilityId);
            var resident = Residents.FirstOrDefault(r => r.Id == id && r.FacilityId == caller.FacilityId);
            var scope = new ActivityScope { FacilityId = caller.FacilityId };
            if (caller.IsAdmin || caller.IsStaff)
            {
                if (division != null) { scope.DivisionId = division.Id; scope.Residents = Residents.Where(r => r.DivisionId == division.Id).ToList(); }
                else if (resident != null) scope.Residents = new() { resident };
                return scope;
            }
            var own = caller.ResidentIds.Select(ResidentById).Where(r => r != null).ToList();
            if (resident != null) scope.Residents = own.Contains(resident) ? new() { resident } : new();
            else if (division != null) scope.Residents = own.Where(r => r.DivisionId == division.Id).ToList();
            else scope.Residents = own;
            return scope;
        }

        /// <summary>Activities of the scope's divisions, plus the community-wide ones (DivisionId 0).</summary>
        public IEnumerable<Activity> ActivitiesIn(ActivityScope scope)
        {
            var divisions = scope.DivisionIds.ToHashSet();
            return Activities.Where(a => a.FacilityId == scope.FacilityId && (a.DivisionId == 0 || divisions.Contains(a.DivisionId)));
        }

        public Activity ActivityById(int id) => Activities.FirstOrDefault(a => a.Id == id);

        /// <summary>Residents who belong to an activity: its division's, or the whole community's when DivisionId is 0.</summary>
        public List<Resident> ResidentsOf(Activity a) =>
            Residents.Where(r => r.FacilityId == a.FacilityId && (a.DivisionId == 0 || r.DivisionId == a.DivisionId)).ToList();

        public ActivityType TypeOf(Activity a) =>
            ActivityTypes.FirstOrDefault(t => string.Equals(t.Name, a.ActivityType, StringComparison.OrdinalIgnoreCase))
            ?? new ActivityType { Name = a.ActivityType ?? "", ColorCode = "808080", Abbreviation = "" };

        /// <summary>The check-in of one occurrence (seeded records carry no Date: theirs is the activity's).</summary>
        public CheckInRecord CheckInFor(int activityId, DateTime date) =>
            CheckIns.FirstOrDefault(c => c.ActivityId == activityId && DateOf(c) == date.Date);

        public DateTime DateOf(CheckInRecord c) =>
            c.Date != default ? c.Date.Date : (ActivityById(c.ActivityId)?.FromTime.Date ?? default);

        /// <summary>Check-ins that count as attendance (not cancelled, not "no attendance").</summary>
        public IEnumerable<CheckInRecord> AttendedCheckIns() => CheckIns.Where(c => !c.CancelCheckin && !c.NoAttendance);

        public IEnumerable<RsvpRecord> RsvpsFor(int activityId, DateTime date) =>
            Rsvps.Where(r => r.ActivityId == activityId && r.ActivityDate.Date == date.Date);

        /// <summary>Persons already booked on an occurrence, leaving out one RSVP (the one being edited).</summary>
        public int SeatsTaken(int activityId, DateTime date, int exceptRsvpId = 0) =>
            RsvpsFor(activityId, date).Where(r => r.Id != exceptRsvpId).Sum(r => r.NumberOfPersons);
    }

    public class ActivityScope
    {
        public int FacilityId { get; set; }
        /// <summary>Set when the id was a division (admin/staff).</summary>
        public int DivisionId { get; set; }
        public List<Resident> Residents { get; set; } = new();
        public bool IsDivision => DivisionId != 0;
        public List<int> ResidentIds => Residents.Select(r => r.Id).ToList();
        public List<int> DivisionIds => IsDivision ? new() { DivisionId } : Residents.Select(r => r.DivisionId).Distinct().ToList();
    }

    /// <summary>Mind, Body or Spirit; ColorCode is hex without '#'.</summary>
    public class ActivityType
    {
        public string Name { get; set; }
        public string ColorCode { get; set; }
        public string Abbreviation { get; set; }
    }

    public class EngagementLevel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ColumnOrder { get; set; }
    }

    /// <summary>The check-in of one activity occurrence, replaced whole by UpdateCheckInNew.</summary>
    public class CheckInRecord
    {
        public int Id { get; set; }
        public int ActivityId { get; set; }
        /// <summary>Occurrence date; left out in the seed (then it is the activity's date).</summary>
        public DateTime Date { get; set; }
        public string Comment { get; set; }
        public bool NoAttendance { get; set; }
        public bool CancelCheckin { get; set; }
        public int UpdatedBy { get; set; }
        public List<CheckInEntry> Residents { get; set; } = new();
    }

    public class CheckInEntry
    {
        public int Id { get; set; }
        public int ResidentId { get; set; }
        public int? LevelId { get; set; }
    }

    /// <summary>An RSVP: for a resident, or (ResidentId 0) made by an admin/staff user for a division.</summary>
    public class RsvpRecord
    {
        public int Id { get; set; }
        public int ActivityId { get; set; }
        public DateTime ActivityDate { get; set; }
        public int ResidentId { get; set; }
        public int DivisionId { get; set; }
        public int UserId { get; set; }
        public string Name { get; set; }
        public int NumberOfPersons { get; set; }
        public string PhoneNumber { get; set; }
        public string Comments { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    public class MessagePreference
    {
        public int Key { get; set; }
        public string Value { get; set; }
    }
}
