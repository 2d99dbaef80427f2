// Stands in for the web server's check-in, admin RSVP and MBS report routes under SmileApi/Smile:
// GetCheckInModelNew / UpdateCheckInNew (who attended an activity occurrence, with engagement levels),
// GetCheckInModelForRsvp / UpdateCheckinForRsvp (admin RSVPs for residents) and GetMBSReportForResident
// (the resident's attended activities counted by Mind/Body/Spirit).
namespace SmileServer.Endpoints
{
    public static class CheckIns
    {
        /// <summary>The app's CheckInUpdate body (both check-in and admin RSVP).</summary>
        public class CheckInUpdate
        {
            public int ActivityId { get; set; }
            public bool IsEngagementLevelEnabled { get; set; }
            public List<CheckInResident> ParentResidents { get; set; }
            public List<SharedCheckIn> SharedResidents { get; set; }
            public string CheckInTime { get; set; }
            public string Comments { get; set; }
            public bool NoAttendance { get; set; }
            public bool CancelCheckin { get; set; }

            /// <summary>Every resident in the body, parent and shared, once each.</summary>
            public List<CheckInResident> AllResidents() =>
                (ParentResidents ?? new()).Concat((SharedResidents ?? new()).SelectMany(s => s.SharedResidents ?? new()))
                .GroupBy(r => r.ResidentId).Select(g => g.First()).ToList();
        }

        public class CheckInResident
        {
            public int ResidentId { get; set; }
            public int? LevelId { get; set; }
            public string Name { get; set; }
        }

        public class SharedCheckIn
        {
            public string Name { get; set; }
            public int DivisionId { get; set; }
            public bool IsEngagementLevelEnabled { get; set; }
            public List<CheckInResident> SharedResidents { get; set; }
        }

        public static void MapCheckIns(this WebApplication app)
        {
            var authed = app.SmileApiAuthed();

            authed.MapGet("GetCheckInModelNew", (HttpContext ctx, Store store) => CheckInModel(ctx, store));
            authed.MapGet("GetCheckInModelForRsvp", (HttpContext ctx, Store store) => CheckInModel(ctx, store));

            authed.MapPost("UpdateCheckInNew", (CheckInUpdate body, HttpContext ctx, Store store) =>
            {
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var (activity, date, error) = Occurrence(store, me, body?.ActivityId ?? 0, body?.CheckInTime);
                    if (error == null && date > DateTime.Today) error = "Check-in opens on the day of the activity.";
                    var residents = body?.AllResidents() ?? new();
                    if (error == null && !body.CancelCheckin && !body.NoAttendance && residents.Count == 0)
                        error = "Select at least one resident, or mark the activity as cancelled or without attendance.";
                    error ??= CheckResidents(store, activity, residents, checkLevels: true);
                    if (error != null) return Replies.GW(new { IsUpdated = false, Message = (string)null, ErrorMessage = error });

                    var record = store.CheckInFor(activity.Id, date);
                    if (record == null) store.CheckIns.Add(record = new CheckInRecord { Id = store.NewId(), ActivityId = activity.Id });
                    record.Date = date;
                    record.Comment = body.Comments;
                    record.CancelCheckin = body.CancelCheckin;
                    record.NoAttendance = body.NoAttendance && !body.CancelCheckin;
                    record.UpdatedBy = me.Id;
                    record.Residents = body.CancelCheckin || body.NoAttendance ? new()
                        : residents.Select(r => new CheckInEntry { Id = store.NewId(), ResidentId = r.ResidentId, LevelId = r.LevelId }).ToList();
                    var message = record.CancelCheckin ? $"{activity.Name} is marked as cancelled."
                        : record.NoAttendance ? $"{activity.Name} is marked as having no attendance."
                        : $"{record.Residents.Count} resident(s) checked in to {activity.Name}.";
                    return Replies.GW(new { IsUpdated = true, Message = message, ErrorMessage = (string)null });
                }
            });

            // Adds one-person RSVPs for the residents sent (the app sends only the newly selected ones).
            authed.MapPost("UpdateCheckinForRsvp", (CheckInUpdate body, HttpContext ctx, Store store) =>
            {
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var (activity, date, error) = Occurrence(store, me, body?.ActivityId ?? 0, body?.CheckInTime);
                    var residents = (body?.AllResidents() ?? new())
                        .Where(r => !store.RsvpsFor(body.ActivityId, date).Any(x => x.ResidentId == r.ResidentId)).ToList();
                    if (error == null && residents.Count == 0) error = "Select at least one resident without an RSVP.";
                    error ??= CheckResidents(store, activity, residents, checkLevels: false)
                        ?? Activities.Refusal(store, me, activity, date, residents.Count, 0, checkDeadline: false);
                    if (error != null) return Replies.GW(new { IsUpdated = false, Message = (string)null, ErrorMessage = error }, 400, error);

                    foreach (var r in residents.Select(x => store.ResidentById(x.ResidentId)))
                        store.Rsvps.Add(new RsvpRecord
                        {
                            Id = store.NewId(),
                            ActivityId = activity.Id,
                            ActivityDate = date,
                            ResidentId = r.Id,
                            DivisionId = r.DivisionId,
                            UserId = me.Id,
                            Name = r.Name,
                            NumberOfPersons = 1,
                            PhoneNumber = r.Phone,
                            CreatedOn = DateTime.Now,
                        });
                    return Replies.GW(new { IsUpdated = true, Message = $"RSVP saved for {residents.Count} resident(s).", ErrorMessage = (string)null });
                }
            });

            authed.MapGet("GetMBSReportForResident", (HttpContext ctx, Store store) =>
            {
                lock (store.Lock)
                {
                    var scope = store.ScopeFor(ctx.Caller(), ctx.Request.QInt("residentId"));
                    var ids = scope.ResidentIds;
                    // One count per attended occurrence and resident in scope.
                    var attended = store.AttendedCheckIns()
                        .SelectMany(c => c.Residents.Where(e => ids.Contains(e.ResidentId)).Select(_ => store.ActivityById(c.ActivityId)))
                        .Where(a => a != null && a.FacilityId == scope.FacilityId)
                        .ToList();
                    var rows = store.ActivityTypes.Select(t => new
                    {
                        t.Name,
                        TotalCount = attended.Count(a => string.Equals(a.ActivityType, t.Name, StringComparison.OrdinalIgnoreCase)),
                        t.ColorCode,
                    }).ToList();
                    // Nothing attended: an empty list (the app's chart divides by the total).
                    return Replies.GW(rows.Sum(r => r.TotalCount) == 0 ? rows.Take(0).ToList() : rows);
                }
            });
        }

        /// <summary>The activity and date a check-in or admin RSVP is about, or the reason it cannot be used by this caller.</summary>
        static (Activity Activity, DateTime Date, string Error) Occurrence(Store store, User me, int activityId, string dateText)
        {
            var activity = store.ActivityById(activityId);
            if (!me.IsAdmin && !me.IsStaff) return (activity, default, "Only community staff can do this.");
            if (activity == null || activity.FacilityId != me.FacilityId) return (null, default, "This activity was not found.");
            var date = (Dates.Parse(dateText) ?? activity.FromTime).Date;
            if (date != activity.FromTime.Date) return (activity, date, $"{activity.Name} does not take place on {date:yyyy-MM-dd}.");
            return (activity, date, null);
        }

        static string CheckResidents(Store store, Activity activity, List<CheckInResident> residents, bool checkLevels)
        {
            foreach (var r in residents)
            {
                var resident = store.ResidentById(r.ResidentId);
                if (resident == null || resident.FacilityId != activity.FacilityId) return $"Resident {r.ResidentId} is not in this community.";
                if (checkLevels && r.LevelId != null && !store.EngagementLevels.Any(l => l.Id == r.LevelId))
                    return $"Unknown engagement level {r.LevelId}.";
            }
            return null;
        }

        /// <summary>ActivityCheckInModel: the activity's residents, the other divisions as participants, the engagement
        /// levels, the stored check-in (SelectedResidents, Comment, flags) and IsRSVP from every RSVP of the occurrence.</summary>
        static IResult CheckInModel(HttpContext ctx, Store store)
        {
            var req = ctx.Request;
            lock (store.Lock)
            {
                var me = ctx.Caller();
                var (activity, date, error) = Occurrence(store, me, req.QInt("activityId"), req.Q("checkInDate"));
                if (error != null) return Replies.GW(null, 400, error);
                var record = store.CheckInFor(activity.Id, date);
                var rsvped = store.RsvpsFor(activity.Id, date).Select(r => r.ResidentId).ToHashSet();
                object Row(Resident r) => new { r.Id, r.DivisionId, r.Name, IsRSVP = rsvped.Contains(r.Id) };
                var own = store.ResidentsOf(activity);
                var others = activity.DivisionId == 0 ? new List<Division>()
                    : store.Divisions.Where(d => d.FacilityId == activity.FacilityId && d.Id != activity.DivisionId).ToList();
                var selected = record?.Residents ?? new();
                return Replies.GW(new
                {
                    Comment = record?.Comment,
                    IsEngagementLevelEnabled = true,
                    ActivityId = activity.Id,
                    ActivityDate = date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                    NoAttendance = record?.NoAttendance ?? false,
                    CancelCheckin = record?.CancelCheckin ?? false,
                    store.EngagementLevels,
                    ParticipantResidents = others.Select(d => new
                    {
                        DivisionName = d.Name,
                        IsEngagementLevelEnabled = true,
                        DivisionId = d.Id,
                        IsActivityShared = true,
                        Residents = store.Residents.Where(r => r.DivisionId == d.Id).Select(Row).ToList(),
                        SelectedResidents = selected.Select(e => store.ResidentById(e.ResidentId)).Where(r => r?.DivisionId == d.Id).Select(r => r.Id).ToList(),
                    }).ToList(),
                    ActivityResidents = own.Select(Row).ToList(),
                    OtherResidents = new List<object>(),
                    SharedDivisions = others.Select(d => new { DivisionId = d.Id, d.Name, ActivityId = activity.Id }).ToList(),
                    SelectedResidents = selected.Select(e => new
                    {
                        e.Id,
                        e.ResidentId,
                        ActivityId = activity.Id,
                        CheckInTime = date + activity.FromTime.TimeOfDay,
                        e.LevelId,
                        store.ResidentById(e.ResidentId)?.Name,
                    }).ToList(),
                });
            }
        }
    }
}
