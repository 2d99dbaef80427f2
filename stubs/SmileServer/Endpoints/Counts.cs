// Stands in for the web server's unread-count routes under SmileApi/Smile (the dashboard badges):
// GetUnreadMessagesForResidentUser, GetUnreadCountForGroupMessages, GetUnreadMessagesForAdmin,
// GetUnreadMessagesCount, GetUnreadMessagesForFamilyUser and GetResidentUsers, all counted from Store.Messages
// (a message is unread for a user not in its ReadBy; modules F2C=1, R2C=2, R2R=3).
namespace SmileServer.Endpoints
{
    public static class Counts
    {
        /// <summary>The app's FamilyNotificationCountRequestModel.</summary>
        public class FamilyCountRequest
        {
            public int DivisionId { get; set; }
            public int RoleId { get; set; }
            public int UserId { get; set; }
            public int FacilityId { get; set; }
            public List<int> Residents { get; set; }
        }

        /// <summary>The resident groups a user's residents belong to.</summary>
        static IEnumerable<int> GroupsOfUser(Store store, User user) =>
            store.ResidentGroups.Where(g => user.ResidentIds.Any(g.Residents.Contains)).Select(g => g.Id);

        public static void MapCounts(this WebApplication app)
        {
            var authed = app.SmileApiAuthed();

            // Resident user (R2C and R2R) or family user (F2C): unread messages in their resident's threads.
            authed.MapGet("GetUnreadMessagesForResidentUser", (HttpContext ctx, Store store) =>
            {
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var scope = store.ScopeFor(me, ctx.Request.QInt("residentId"));
                    var modules = me.IsResident ? new[] { 2, 3 } : me.IsFamily ? new[] { 1 } : new[] { 1, 2 };
                    var ids = scope.ResidentIds;
                    var count = Unread(store, me).Count(m => modules.Contains(m.ModuleId) && m.IsApproved &&
                        (m.ModuleId == 3 ? m.ToUserId == me.Id : ids.Contains(m.ResidentId)));
                    return Replies.GW(Notification(count, StaffTokens(store, scope.DivisionIds)));
                }
            });

            authed.MapGet("GetUnreadCountForGroupMessages", (HttpContext ctx, Store store) =>
            {
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var groups = GroupsOfUser(store, me).ToHashSet();
                    return Replies.GW(new { UnreadCount = store.Messages.Count(m => m.GroupId > 0 && groups.Contains(m.GroupId) && !m.IsDeleted && m.FromUserId != me.Id && !m.ReadBy.Contains(me.Id)) });
                }
            });

            // Sunrise admin badge: moduleId 1 (family chat) or 2 (resident chat) for the division's residents.
            authed.MapGet("GetUnreadMessagesForAdmin", (HttpContext ctx, Store store) =>
            {
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var moduleId = ctx.Request.QInt("moduleId", 1);
                    var residents = store.ScopeFor(me, ctx.Request.QInt("divisionId")).ResidentIds;
                    var count = Unread(store, me).Count(m => m.ModuleId == moduleId && residents.Contains(m.ResidentId) && !IsStaff(store, m.FromUserId));
                    return Replies.GW(Notification(count, ResidentSideTokens(store, residents, moduleId)));
                }
            });

            // Non-Sunrise admin badge: family and resident chats of the division.
            authed.MapGet("GetUnreadMessagesCount", (HttpContext ctx, Store store) =>
            {
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var residents = store.ScopeFor(me, ctx.Request.QInt("divisionId")).ResidentIds;
                    var count = Unread(store, me).Count(m => (m.ModuleId == 1 || m.ModuleId == 2) && residents.Contains(m.ResidentId) && !IsStaff(store, m.FromUserId));
                    return Replies.GW(Notification(count, new()));
                }
            });

            // Non-Sunrise family badge: the community's messages to the family's residents (body, or query for a GET).
            IResult Family(HttpContext ctx, Store store, List<int> asked)
            {
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var residents = asked != null && asked.Count > 0 ? asked.Where(me.ResidentIds.Contains).ToList() : me.ResidentIds;
                    var count = Unread(store, me).Count(m => m.ModuleId == 1 && m.IsApproved && residents.Contains(m.ResidentId));
                    var divisions = residents.Select(store.ResidentById).Where(r => r != null).Select(r => r.DivisionId).Distinct().ToList();
                    return Replies.GW(Notification(count, StaffTokens(store, divisions)));
                }
            }
            authed.MapPost("GetUnreadMessagesForFamilyUser", (FamilyCountRequest body, HttpContext ctx, Store store) => Family(ctx, store, body?.Residents));
            authed.MapGet("GetUnreadMessagesForFamilyUser", (HttpContext ctx, Store store) => Family(ctx, store, ctx.Request.QInts("residents")));

            // Residents of a division with their unread counts in one module, for a directory with badges.
            // moduleId 3 (R2R): messages from that resident's users to the caller; 1/2: that resident's thread.
            authed.MapGet("GetResidentUsers", (HttpContext ctx, Store store) =>
            {
                var req = ctx.Request;
                lock (store.Lock)
                {
                    var me = ctx.Caller();
                    var moduleId = req.QInt("moduleId", 3);
                    var self = req.QInt("residentId");
                    var divisionId = req.QInt("divisionId");
                    if (store.DivisionById(divisionId)?.FacilityId != me.FacilityId)
                        divisionId = store.ResidentById(self)?.DivisionId ?? me.DivisionIds.FirstOrDefault();
                    var rows = store.Residents.Where(r => r.DivisionId == divisionId && r.Id != self)
                        .Where(r => moduleId == 1 || UsersOf(store, r.Id).Any(u => u.IsResident))
                        .Select(r =>
                        {
                            var users = UsersOf(store, r.Id).Where(u => moduleId == 1 ? u.IsFamily : u.IsResident).Select(u => u.Id).ToList();
                            var thread = store.Messages.Where(m => !m.IsDeleted && m.GroupId == 0 && m.ModuleId == moduleId && (moduleId == 3
                                ? (users.Contains(m.FromUserId) && store.PartyIds(me.Id).Contains(m.ToUserId)) || (m.FromUserId == me.Id && store.PartyIds(r.Id).Contains(m.ToUserId))
                                : m.ResidentId == r.Id)).ToList();
                            var last = thread.OrderByDescending(m => m.CreatedOn).FirstOrDefault();
                            return new
                            {
                                ResidentId = r.Id,
                                r.Name,
                                LastContact = last == null ? "" : last.CreatedOn.ToString("MMM d, yyyy h:mm tt", System.Globalization.CultureInfo.GetCultureInfo("en-US")),
                                ProfilePath = r.Photo,
                                UnReadMessages = thread.Count(m => m.FromUserId != me.Id && !m.ReadBy.Contains(me.Id) && (moduleId == 3 || users.Contains(m.FromUserId))),
                                MobileTokens = Tokens(store, users),
                            };
                        }).ToList();
                    return Replies.GW(rows);
                }
            });
        }

        /// <summary>Live (not group) messages the user did not write and has not read.</summary>
        static IEnumerable<Message> Unread(Store store, User me) =>
            store.Messages.Where(m => !m.IsDeleted && m.GroupId == 0 && m.FromUserId != me.Id && !m.ReadBy.Contains(me.Id));

        static bool IsStaff(Store store, int userId)
        {
            var u = store.UserById(userId);
            return u != null && (u.IsAdmin || u.IsStaff);
        }

        static IEnumerable<User> UsersOf(Store store, int residentId) => store.Users.Where(u => u.ResidentIds.Contains(residentId));

        /// <summary>The app's NotificationModel (the tokens are for pushing to the other side).</summary>
        static object Notification(int count, List<object> tokens) => new
        {
            Region = "en-US",
            UnreadMessagesCount = count,
            MobileTokens = tokens,
            Tokens = tokens,
        };

        /// <summary>Active push tokens of these users, as the app's GetMobileTokens.</summary>
        static List<object> Tokens(Store store, IEnumerable<int> userIds)
        {
            var ids = userIds.ToHashSet();
            return store.MobileTokens.Where(t => t.IsActive && ids.Contains(t.UserId))
                .Select(t => (object)new { Id = 0, t.UserId, t.DeviceType, CreatedDate = default(DateTime), ModifiedDate = default(DateTime), t.Token, t.IsActive })
                .ToList();
        }

        /// <summary>Tokens of the admins and staff working in these divisions.</summary>
        static List<object> StaffTokens(Store store, List<int> divisionIds) =>
            Tokens(store, store.Users.Where(u => (u.IsAdmin || u.IsStaff) && u.DivisionIds.Any(divisionIds.Contains)).Select(u => u.Id));

        /// <summary>Tokens of the family (module 1) or resident (2, 3) users of these residents.</summary>
        static List<object> ResidentSideTokens(Store store, List<int> residentIds, int moduleId) =>
            Tokens(store, store.Users.Where(u => (moduleId == 1 ? u.IsFamily : u.IsResident) && u.ResidentIds.Any(residentIds.Contains)).Select(u => u.Id));
    }
}
