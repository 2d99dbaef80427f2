// Stands in for the web server's maintenance routes (SmileApi/Smile/GetMaintenanceLocations,
// GetMaintenanceDescriptions, GetMaintenanceRequests, SaveMaintenanceRequest, RemoveMaintenanceRequest GET and POST).
// Locations and issues are seeded with ids 1..n (the app sends picker index + 1); requests are stored.
// Only requests still "New" may be changed or removed.
using Microsoft.AspNetCore.Mvc;

namespace SmileServer.Endpoints
{
    public static class Maintenance
    {
        public class SaveBody
        {
            public int Id { get; set; }
            public int ResidentId { get; set; }
            public int MaintenanceLocationId { get; set; }
            public int MaintenanceIssueId { get; set; }
            public bool IsActive { get; set; }
            public string Comment { get; set; }
            public string Status { get; set; }
        }

        public static void MapMaintenance(this WebApplication app)
        {
            var authed = app.SmileApiAuthed();

            authed.MapGet("GetMaintenanceLocations", (Store store) =>
            {
                lock (store.Lock) return Replies.GW(store.MaintenanceLocations.OrderBy(l => l.Id).ToList());
            });

            authed.MapGet("GetMaintenanceDescriptions", (Store store) =>
            {
                lock (store.Lock) return Replies.GW(store.MaintenanceIssues.OrderBy(i => i.Id).ToList());
            });

            // residentId: the resident (residents, family), or the division (admin, staff: ResidentOrDivisionId).
            authed.MapGet("GetMaintenanceRequests", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var id = ctx.Request.QInt("residentId");
                lock (store.Lock)
                {
                    var list = me.IsAdmin || me.IsStaff
                        ? store.MaintenanceRequests.Where(r => r.DivisionId == id && me.DivisionIds.Contains(id))
                        : store.MaintenanceRequests.Where(r => r.ResidentId == id && ContentAccess.SeesResident(store, me, id));
                    return Replies.GW(list.OrderByDescending(r => r.UpdatedDate ?? r.CreatedDate).Select(r => Item(store, r)).ToList());
                }
            });

            authed.MapPost("SaveMaintenanceRequest", (SaveBody body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                if (body == null) return Replies.GW(null, 400, "The request is empty.");
                lock (store.Lock)
                {
                    if (!store.MaintenanceLocations.Any(l => l.Id == body.MaintenanceLocationId))
                        return Replies.GW(null, 400, "Please choose a location.");
                    if (!store.MaintenanceIssues.Any(i => i.Id == body.MaintenanceIssueId))
                        return Replies.GW(null, 400, "Please choose an issue.");
                    int divisionId;
                    if (body.ResidentId > 0)
                    {
                        if (!ContentAccess.SeesResident(store, me, body.ResidentId)) return Replies.GW(null, 403, "You cannot file requests for this resident.");
                        divisionId = store.ResidentById(body.ResidentId).DivisionId;
                    }
                    else if (me.IsAdmin || me.IsStaff) divisionId = me.DivisionIds.FirstOrDefault();
                    else return Replies.GW(null, 400, "No resident given.");

                    MaintenanceRequest req;
                    if (body.Id > 0)
                    {
                        req = store.MaintenanceRequests.FirstOrDefault(r => r.Id == body.Id);
                        if (req == null || !MayChange(store, me, req)) return Replies.GW(null, 404, "This request no longer exists.");
                        if (!IsNew(req)) return Replies.GW(null, 400, $"This request is already {req.Status} and can no longer be changed.");
                        req.UpdatedDate = DateTime.Now;
                    }
                    else
                    {
                        req = new MaintenanceRequest { Id = store.NewId(), CreatedBy = me.Id, CreatedDate = DateTime.Now, Status = "New" };
                        store.MaintenanceRequests.Add(req);
                    }
                    req.ResidentId = body.ResidentId;
                    req.DivisionId = divisionId;
                    req.MaintenanceLocationId = body.MaintenanceLocationId;
                    req.MaintenanceIssueId = body.MaintenanceIssueId;
                    req.IsActive = body.IsActive;
                    req.Comment = body.Comment;
                    return Replies.GW(new { req.Id, req.ResidentId, req.MaintenanceLocationId, req.MaintenanceIssueId, req.IsActive, req.Comment, req.Status });
                }
            });

            // Non-Sunrise: GET ?requestId=; Sunrise: POST [id]. IsRemoved false means "can not delete" (already accepted).
            authed.MapGet("RemoveMaintenanceRequest", (HttpContext ctx, Store store) =>
                Remove(store, ctx.Caller(), ctx.Request.QInts("requestId")));
            authed.MapPost("RemoveMaintenanceRequest", ([FromBody] int[] ids, HttpContext ctx, Store store) =>
                Remove(store, ctx.Caller(), ids?.ToList() ?? new List<int>()));
        }

        static IResult Remove(Store store, User me, List<int> ids)
        {
            lock (store.Lock)
            {
                var found = store.MaintenanceRequests.Where(r => ids.Contains(r.Id) && MayChange(store, me, r)).ToList();
                if (ids.Count == 0 || found.Count < ids.Count) return Replies.GW(new { IsRemoved = false }, 404, "This request no longer exists.");
                if (found.Any(r => !IsNew(r))) return Replies.GW(new { IsRemoved = false });
                store.MaintenanceRequests.RemoveAll(found.Contains);
                return Replies.GW(new { IsRemoved = true });
            }
        }

        static bool IsNew(MaintenanceRequest r) => string.Equals(r.Status, "New", StringComparison.OrdinalIgnoreCase);

        static bool MayChange(Store store, User me, MaintenanceRequest r) =>
            me.IsAdmin || me.IsStaff ? me.DivisionIds.Contains(r.DivisionId) : r.ResidentId > 0 && ContentAccess.SeesResident(store, me, r.ResidentId);

        /// <summary>The app's MaintainanceModel; dates as ISO strings (it parses them with Convert.ToDateTime).</summary>
        static object Item(Store store, MaintenanceRequest r) => new
        {
            r.Id,
            r.ResidentId,
            r.MaintenanceLocationId,
            r.MaintenanceIssueId,
            r.IsActive,
            r.Status,
            IssueDescription = store.MaintenanceIssues.FirstOrDefault(i => i.Id == r.MaintenanceIssueId)?.Description,
            Location = store.MaintenanceLocations.FirstOrDefault(l => l.Id == r.MaintenanceLocationId)?.Location,
            ResidentName = store.ResidentById(r.ResidentId)?.Name,
            r.Comment,
            DivisionName = store.DivisionById(r.DivisionId)?.Name,
            CreatedDate = r.CreatedDate.ToString("s"),
            UpdatedDate = r.UpdatedDate?.ToString("s"),
        };
    }
}
