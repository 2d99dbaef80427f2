// Stands in for the web server's calendar, activity and RSVP routes under SmileApi/Smile: upcoming and attended
// activities, the resident/family and admin calendars, My Calendar (the resident's RSVPs), and creating, reading,
// limit-checking and deleting RSVPs. "residentId" is a division id for admin/staff callers (Store.ScopeFor).
using System.Globalization;

namespace SmileServer.Endpoints
{
    public static class Activities
    {
        /// <summary>The app's RsvpRequestModel (CreateRsvp, CreateRsvpWithLimitCheck) and ResidentRsvpRequestModel (ResidentRsvp).</summary>
        public class RsvpRequest
        {
            public int rsvpId { get; set; }
            public int Id { get; set; }
            public string Name { get; set; }
            public string ActivityDate { get; set; }
            public int ActivityId { get; set; }
            public int NumberOfPersons { get; set; }
            public int ResidentId { get; set; }
            public int UserId { get; set; }
            public string PhoneNumber { get; set; }
            public string Comments { get; set; }
            public string Comment { get; set; }
        }

        static readonly CultureInfo En = CultureInfo.GetCultureInfo("en-US");
        static string Time(DateTime t) => t.ToString("h:mm tt", En);

        public static void MapActivities(this WebApplication app)
        {
            var authed = app.SmileApiAuthed();

            authed.MapGet("GetUpcomingActivities", (HttpContext ctx, Store store) =>
            {
                var req = ctx.Request;
                var from = (req.QDate("fromDate") ?? DateTime.Today).Date;
                var to = (req.QDate("toDate") ?? from.AddDays(7)).Date;
                lock (store.Lock)
                {
                    var scope = store.ScopeFor(ctx.Caller(), req.QInt("residentId"));
                    var list = store.ActivitiesIn(scope)
                        .Where(a => a.FromTime.Date >= from && a.FromTime.Date <= to)
                        .OrderBy(a => a.FromTime)
                        .Select(a => ListRow(a)).ToList();
                    return Replies.Obj(new { UpcomingActivities = list });
                }
            });

            authed.MapGet("GetAttendedActivitiesUpdated", (HttpContext ctx, Store store) =>
            {
                var req = ctx.Request;
                var to = (req.QDate("toDate") ?? DateTime.Today).Date;
                var from = (req.QDate("fromDate") ?? to.AddDays(-7)).Date;
                lock (store.Lock)
                {
                    var scope = store.ScopeFor(ctx.Caller(), req.QInt("residentId"));
                    var ids = scope.ResidentIds;
                    var list = store.AttendedCheckIns()
                        .Where(c => c.Residents.Any(e => ids.Contains(e.ResidentId)))
                        .Select(c => (Activity: store.ActivityById(c.ActivityId), Date: store.DateOf(c)))
                        .Where(x => x.Activity != null && x.Activity.FacilityId == scope.FacilityId && x.Date >= from && x.Date <= to)
                        .OrderByDescending(x => x.Activity.FromTime)
                        .Select(x => ListRow(x.Activity)).ToList();
                    return Replies.Obj(new { AttendedActivities = list });
                }
            });

            authed.MapGet("GetActivitiesForOthersUpdated", (HttpContext ctx, Store store) =>
            {
                var req = ctx.Request;
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var scope = store.ScopeFor(me, req.QInt("residentId"));
                    return Replies.GW(Calendar(store, me, scope, req));
                }
            });

            authed.MapGet("GetActivitiesForAdminUpdated", (HttpContext ctx, Store store) =>
            {
                var req = ctx.Request;
                var me = ctx.Caller();
                if (!me.IsAdmin && !me.IsStaff) return Replies.GW(null, 403, "Only community staff can open this calendar.");
                lock (store.Lock)
                {
                    var scope = store.ScopeFor(me, req.QInt("divisionId"));
                    return Replies.GW(Calendar(store, me, scope, req));
                }
            });

            // My Calendar: one row per RSVP of the scope's residents (and the caller's own division RSVPs).
            authed.MapGet("GetActivitiesWithRsvp", (HttpContext ctx, Store store) =>
            {
                var req = ctx.Request;
                var from = (req.QDate("fromDate") ?? DateTime.Today).Date;
                var to = (req.QDate("toDate") ?? from.AddDays(100)).Date;
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var scope = store.ScopeFor(me, req.QInt("residentId"));
                    var ids = scope.ResidentIds;
                    var rows = store.Rsvps
                        .Where(r => ids.Contains(r.ResidentId) || (r.ResidentId == 0 && r.UserId == me.Id && scope.DivisionIds.Contains(r.DivisionId)))
                        .Where(r => r.ActivityDate.Date >= from && r.ActivityDate.Date <= to)
                        .Select(r => (Rsvp: r, Activity: store.ActivityById(r.ActivityId)))
                        .Where(x => x.Activity != null)
                        .OrderBy(x => x.Activity.FromTime)
                        .Select(x => CalendarRow(store, x.Activity, x.Rsvp, scope)).ToList();
                    return Replies.GW(rows);
                }
            });

            authed.MapGet("CheckLimitAndDeadLineForRsvp", (HttpContext ctx, Store store) =>
            {
                var req = ctx.Request;
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var activity = store.ActivityById(req.QInt("activityId"));
                    var date = req.QDate("activityDate");
                    // Someone editing their own RSVP is not held to the limit (they already hold the seats).
                    var mine = activity == null ? null : store.RsvpsFor(activity.Id, activity.FromTime.Date).FirstOrDefault(r => r.UserId == me.Id);
                    var refusal = Refusal(store, me, activity, date, 1, mine?.Id ?? 0, mine == null);
                    return Replies.GW(new { IsValid = refusal == null, Message = refusal ?? "RSVP is open." });
                }
            });

            authed.MapGet("GetExistingRsvps", (HttpContext ctx, Store store) =>
            {
                var req = ctx.Request;
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var activity = store.ActivityById(req.QInt("activityId"));
                    var date = (req.QDate("activityDate") ?? activity?.FromTime ?? DateTime.Today).Date;
                    var (residentId, divisionId) = RsvpOwner(store, me, req.QInt("residentId"));
                    var rsvps = store.RsvpsFor(req.QInt("activityId"), date)
                        .Where(r => Owns(r, me, residentId, divisionId))
                        .Select(r => new
                        {
                            r.Id,
                            r.ActivityId,
                            r.Name,
                            r.NumberOfPersons,
                            UserName = store.UserById(r.UserId)?.Name,
                            r.PhoneNumber,
                            r.Comments,
                            Comment = r.Comments,
                        }).ToList();
                    return Replies.Obj(new { rsvps });
                }
            });

            // Old (non-Sunrise) form: any 2xx is success, so a refusal is a 400 with the reason.
            authed.MapPost("CreateRsvp", (RsvpRequest body, HttpContext ctx, Store store) =>
            {
                lock (store.Lock)
                {
                    var refusal = SaveRsvp(store, ctx.Caller(), body, out _);
                    return refusal == null ? Replies.Bool(true) : Replies.Text(refusal, 400);
                }
            });

            // Sunrise family/admin form: a refusal is shown from DisplayMessage and nothing is stored.
            authed.MapPost("CreateRsvpWithLimitCheck", (RsvpRequest body, HttpContext ctx, Store store) =>
            {
                lock (store.Lock)
                {
                    var refusal = SaveRsvp(store, ctx.Caller(), body, out var updated);
                    if (refusal != null) return Replies.GW(new { Message = refusal, Status = "Failed" }, 200, refusal);
                    return Replies.GW(new { Message = updated ? "RSVP updated." : "RSVP saved.", Status = "Success" });
                }
            });

            // Sunrise resident: one person, yes/no answer (IsValid).
            authed.MapPost("ResidentRsvp", (RsvpRequest body, HttpContext ctx, Store store) =>
            {
                lock (store.Lock)
                {
                    if (body != null) body.NumberOfPersons = Math.Max(1, body.NumberOfPersons);
                    var refusal = SaveRsvp(store, ctx.Caller(), body, out _);
                    return Replies.GW(new { IsValid = refusal == null }, 200, refusal);
                }
            });

            authed.MapGet("DeleteRsvp", (HttpContext ctx, Store store) =>
            {
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var rsvp = store.Rsvps.FirstOrDefault(r => r.Id == ctx.Request.QInt("rsvpId"));
                    var activity = rsvp == null ? null : store.ActivityById(rsvp.ActivityId);
                    if (rsvp == null || activity?.FacilityId != me.FacilityId) return Replies.Bool(false);
                    if (!me.IsAdmin && !me.IsStaff && rsvp.UserId != me.Id && !me.ResidentIds.Contains(rsvp.ResidentId)) return Replies.Bool(false);
                    store.Rsvps.Remove(rsvp);
                    return Replies.Bool(true);
                }
            });
        }

        /// <summary>UpcomingActivities / AttendedActivities row.</summary>
        static object ListRow(Activity a) => new
        {
            a.Id,
            a.Name,
            ActivityDate = a.FromTime.Date,
            ScheduleFromTime = a.FromTime,
            ScheduleToTime = a.ToTime,
            DisplayFromTime = Time(a.FromTime),
            GroupActivity = a.DivisionId == 0,
            a.Description,
            a.Location,
            ShowTime = true,
        };

        /// <summary>Calendar rows (ActivityModel) of the scope between fromDate and toDate.</summary>
        static List<object> Calendar(Store store, User me, ActivityScope scope, HttpRequest req)
        {
            var from = (req.QDate("fromDate") ?? DateTime.Today).Date;
            var to = (req.QDate("toDate") ?? from.AddDays(30)).Date;
            var ids = scope.ResidentIds;
            return store.ActivitiesIn(scope)
                .Where(a => a.FromTime.Date >= from && a.FromTime.Date <= to)
                .OrderBy(a => a.FromTime)
                .Select(a => CalendarRow(store, a,
                    scope.IsDivision ? null : store.RsvpsFor(a.Id, a.FromTime.Date).FirstOrDefault(r => ids.Contains(r.ResidentId)),
                    scope))
                .ToList();
        }

        /// <summary>The app's ActivityModel. Colours are hex without '#' (the app adds it for non-admins).</summary>
        public static object CalendarRow(Store store, Activity a, RsvpRecord rsvp, ActivityScope scope)
        {
            var type = store.TypeOf(a);
            var checkIn = store.CheckInFor(a.Id, a.FromTime.Date);
            var ids = scope.ResidentIds;
            var checkedIn = checkIn != null && !checkIn.CancelCheckin && (scope.IsDivision
                ? checkIn.NoAttendance || checkIn.Residents.Count > 0
                : checkIn.Residents.Any(e => ids.Contains(e.ResidentId)));
            return new
            {
                a.Id,
                RsvpId = rsvp?.Id ?? 0,
                a.Name,
                ActivityDate = a.FromTime.Date,
                FromTime = a.FromTime,
                ToTime = a.ToTime,
                a.Description,
                a.Location,
                LocationName = a.Location,
                ScheduleTime = Time(a.FromTime) + " - " + Time(a.ToTime),
                ScheduleFromTime = Time(a.FromTime),
                ScheduleToTime = Time(a.ToTime),
                IsCheckedIn = checkedIn,
                IsCheckinCanceled = checkIn?.CancelCheckin ?? false,
                IsAttendingActivity = rsvp != null,
                IsUpdated = false,
                IsDeleted = rsvp != null && (checkIn?.CancelCheckin ?? false),
                PrimaryActivityTypeName = type.Name,
                PrimaryActivityTypeColorCode = type.ColorCode,
                PrimaryActivityTypeAbbreviation = type.Abbreviation,
                IsLocationLegendEnabled = false,
                IsActivityTypeLegendEnabled = true,
            };
        }

        /// <summary>Who an RSVP is for: a resident (ResidentId, their division), or for admin/staff sending a
        /// division id, the division itself (ResidentId 0).</summary>
        static (int ResidentId, int DivisionId) RsvpOwner(Store store, User me, int id)
        {
            var scope = store.ScopeFor(me, id);
            if (scope.IsDivision) return (0, scope.DivisionId);
            var r = scope.Residents.FirstOrDefault();
            return r == null ? (-1, 0) : (r.Id, r.DivisionId);
        }

        static bool Owns(RsvpRecord r, User me, int residentId, int divisionId) =>
            residentId > 0 ? r.ResidentId == residentId : residentId == 0 && r.ResidentId == 0 && r.UserId == me.Id && r.DivisionId == divisionId;

        /// <summary>Why an RSVP for persons on (activity, date) cannot be taken, or null when it can.
        /// checkDeadline is false for admins and for edits of an RSVP already held.</summary>
        public static string Refusal(Store store, User me, Activity activity, DateTime? date, int persons, int exceptRsvpId, bool checkDeadline)
        {
            if (activity == null || activity.FacilityId != me.FacilityId) return "This activity was not found.";
            if (date != null && date.Value.Date != activity.FromTime.Date)
                return $"{activity.Name} does not take place on {date.Value.ToString("MMM d, yyyy", En)}.";
            if (persons < 1) return "The number of persons must be at least 1.";
            if (activity.ToTime <= DateTime.Now) return $"{activity.Name} is already over.";
            if (checkDeadline && !me.IsAdmin && !me.IsStaff && DateTime.Now > activity.FromTime.AddHours(-activity.RsvpDeadlineHours))
                return $"RSVPs for {activity.Name} closed {activity.RsvpDeadlineHours} hours before it starts.";
            var left = activity.RsvpLimit - store.SeatsTaken(activity.Id, activity.FromTime.Date, exceptRsvpId);
            if (activity.RsvpLimit > 0 && persons > left)
                return left <= 0 ? $"{activity.Name} is full ({activity.RsvpLimit} places)."
                                 : $"Only {left} place(s) left for {activity.Name}.";
            return null;
        }

        /// <summary>Creates the RSVP, or updates it when Id/rsvpId is given or the owner already has one for the
        /// occurrence; returns the refusal text instead when it cannot be taken.</summary>
        static string SaveRsvp(Store store, User me, RsvpRequest body, out bool updated)
        {
            updated = false;
            if (body == null) return "No RSVP was sent.";
            var activity = store.ActivityById(body.ActivityId);
            var date = Dates.Parse(body.ActivityDate) ?? activity?.FromTime;
            var (residentId, divisionId) = RsvpOwner(store, me, body.ResidentId);
            if (residentId < 0) return "You can only RSVP for your own residents.";
            var editId = body.Id > 0 ? body.Id : body.rsvpId;
            RsvpRecord rsvp;
            if (editId > 0)
            {
                rsvp = store.Rsvps.FirstOrDefault(r => r.Id == editId);
                if (rsvp == null || rsvp.ActivityId != body.ActivityId || !Owns(rsvp, me, residentId, divisionId)) return "This RSVP was not found.";
            }
            else rsvp = activity == null || date == null ? null
                : store.RsvpsFor(activity.Id, date.Value).FirstOrDefault(r => Owns(r, me, residentId, divisionId));
            var refusal = Refusal(store, me, activity, date, body.NumberOfPersons, rsvp?.Id ?? 0, rsvp == null);
            if (refusal != null) return refusal;
            var resident = store.ResidentById(residentId);
            if (rsvp == null)
            {
                store.Rsvps.Add(rsvp = new RsvpRecord { Id = store.NewId(), ActivityId = activity.Id, ActivityDate = activity.FromTime.Date, CreatedOn = DateTime.Now });
                rsvp.ResidentId = Math.Max(residentId, 0);
                rsvp.DivisionId = divisionId;
            }
            else updated = true;
            rsvp.UserId = me.Id;
            rsvp.Name = string.IsNullOrWhiteSpace(body.Name) ? resident?.Name ?? me.Name : body.Name.Trim();
            rsvp.NumberOfPersons = body.NumberOfPersons;
            rsvp.PhoneNumber = body.PhoneNumber;
            rsvp.Comments = body.Comments ?? body.Comment;
            return null;
        }
    }
}
