// Stands in for the web server's resident group routes under SmileApi/Smile (Sunrise resident users;
// members are resident ids): list, create, change members, rename, remove, leave or hand over, and the
// group messages (read, send with attachments, delete own, mark read).
using System.Globalization;

namespace SmileServer.Endpoints
{
    public static class Groups
    {
        /// <summary>CreateGroupPostRequestModel.</summary>
        public class GroupPost
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public List<int> Residents { get; set; }
        }

        /// <summary>GroupMessagePostModel.</summary>
        public class GroupMessagePost
        {
            public int Id { get; set; }
            public string Message { get; set; }
            public int GroupId { get; set; }
            public int FromResidentId { get; set; }
            public List<Attachments.FileInput> Files { get; set; }
        }

        static readonly CultureInfo En = CultureInfo.GetCultureInfo("en-US");

        public static void MapGroups(this WebApplication app)
        {
            var authed = app.SmileApiAuthed();

            // The groups the caller's resident belongs to (owner-relative fields).
            authed.MapGet("GetResidentUserGroups", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var mine = MyResident(me);
                lock (store.Lock)
                    return Replies.GW(store.ResidentGroups
                        .Where(g => g.FacilityId == me.FacilityId && g.Residents.Contains(mine))
                        .OrderBy(g => g.Name)
                        .Select(g => new
                        {
                            g.Id,
                            g.Name,
                            IsOwner = g.OwnerId == mine,
                            g.OwnerId,
                            Residents = g.Residents.ToList(),
                            Tokens = store.TokensOf(g.Residents.Where(r => r != mine).SelectMany(store.ResidentUsersOf).Select(u => u.Id)),
                            URL = (string)null,
                            MemberCount = g.Residents.Count,
                            UnreadCount = store.GroupThread(me, g.Id).Count(m => store.Unread(me, m)),
                        }).ToList());
            });

            // Create: the caller's resident becomes owner and member; at least 2 others.
            authed.MapPost("AddResidentUserGroup", (GroupPost body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var mine = MyResident(me);
                if (mine == 0) return Replies.GW(null, 403, "Only resident users can create groups.");
                if (string.IsNullOrWhiteSpace(body?.Name)) return Replies.GW(null, 400, "Please enter a group name.");
                lock (store.Lock)
                {
                    var members = Members(store, me, body.Residents, out var error);
                    if (error != null) return Replies.GW(null, 400, error);
                    if (members.Count < 2) return Replies.GW(null, 400, "Please select at least two residents.");
                    var g = new ResidentGroup { Id = store.NewId(), FacilityId = me.FacilityId, Name = body.Name.Trim(), OwnerId = mine };
                    g.Residents.Add(mine);
                    g.Residents.AddRange(members);
                    store.ResidentGroups.Add(g);
                    return Replies.GW(new { GroupId = g.Id });
                }
            });

            // Replace the members (the owner stays).
            authed.MapPost("UpdateResidentUserGroupResidents", (GroupPost body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                lock (store.Lock)
                {
                    var g = OwnedGroup(store, me, body?.Id ?? 0, out var error);
                    if (g == null) return Replies.GW(null, 403, error);
                    var members = Members(store, me, body.Residents, out error);
                    if (error != null) return Replies.GW(null, 400, error);
                    if (members.Count < 1) return Replies.GW(null, 400, "A group needs at least one other resident.");
                    g.Residents = new List<int> { g.OwnerId };
                    g.Residents.AddRange(members);
                    if (!string.IsNullOrWhiteSpace(body.Name)) g.Name = body.Name.Trim();
                    return Replies.GW(new { GroupId = g.Id });
                }
            });

            // Rename (SmileApi//Smile/UpdateResidentUserGroup?groupId=&name=, name not encoded).
            authed.MapGet("UpdateResidentUserGroup", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var name = ctx.Request.Q("name")?.Trim();
                if (string.IsNullOrEmpty(name)) return Replies.GW(null, 400, "Please enter a group name.");
                lock (store.Lock)
                {
                    var g = OwnedGroup(store, me, ctx.Request.QInt("groupId"), out var error);
                    if (g == null) return Replies.GW(null, 403, error);
                    g.Name = name;
                    return Replies.GW(new { GroupId = g.Id, g.Name });
                }
            });

            // Delete groups (groupId=1,2) with their messages; owners only.
            authed.MapGet("RemoveResidentUserGroup", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var ids = ctx.Request.QInts("groupId");
                if (ids.Count == 0) return Replies.GW(null, 400, "No group selected.");
                lock (store.Lock)
                {
                    foreach (var id in ids)
                        if (OwnedGroup(store, me, id, out var error) == null) return Replies.GW(null, 403, error);
                    store.ResidentGroups.RemoveAll(g => ids.Contains(g.Id));
                    store.Messages.RemoveAll(m => ids.Contains(m.GroupId));
                    return Replies.GW(new { GroupIds = ids });
                }
            });

            // Leave; an owner hands the group to ownerId (a member's resident id). The last member leaving removes it.
            authed.MapGet("ExitGroup", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var mine = MyResident(me);
                lock (store.Lock)
                {
                    var g = store.ResidentGroups.FirstOrDefault(x => x.Id == ctx.Request.QInt("groupId") && x.Residents.Contains(mine));
                    if (g == null) return Replies.GW(null, 404, "You are not a member of this group.");
                    if (g.OwnerId == mine && g.Residents.Count > 1)
                    {
                        var newOwner = ctx.Request.QInt("ownerId");
                        if (newOwner == mine || !g.Residents.Contains(newOwner))
                            return Replies.GW(null, 400, "Please choose a member of the group as the new owner.");
                        g.OwnerId = newOwner;
                    }
                    g.Residents.Remove(mine);
                    if (g.Residents.Count == 0)
                    {
                        store.ResidentGroups.Remove(g);
                        store.Messages.RemoveAll(m => m.GroupId == g.Id);
                    }
                    return Replies.GW(new { GroupId = g.Id, g.OwnerId });
                }
            });

            // GroupMessageResponse {Messages, BaseUrl}; members only. Newest `pagecount` of page `pageNumber`, oldest first.
            authed.MapGet("GetGroupMessagesUpdated", (HttpContext ctx, Store store) =>
            {
                var req = ctx.Request;
                var me = ctx.Caller();
                lock (store.Lock)
                {
                    var g = MemberGroup(store, me, req.QInt("groupId"));
                    if (g == null) return Replies.GW(null, 403, "You are not a member of this group.");
                    var list = store.GroupThread(me, g.Id).OrderByDescending(m => m.CreatedOn).ThenByDescending(m => m.Id).ToList();
                    var count = req.QInt("pagecount");
                    if (count > 0) list = list.Skip((Math.Max(req.QInt("pageNumber"), 1) - 1) * count).Take(count).ToList();
                    list.Reverse();
                    return Replies.GW(new
                    {
                        Messages = list.Select(m =>
                        {
                            var from = store.UserById(m.FromUserId);
                            return new
                            {
                                m.Id,
                                Message = m.Text,
                                MessageDate = m.CreatedOn.ToString("MM/dd/yyyy", En),
                                MessageTime = m.CreatedOn.ToString("hh:mm tt", En),
                                FromResidentId = m.ResidentId,
                                SenderName = from?.Name ?? store.ResidentById(m.ResidentId)?.Name,
                                ProfilePath = from?.ProfilePath ?? store.ResidentById(m.ResidentId)?.Photo,
                                Attachments = m.Attachments.Select((a, i) => new { Id = i + 1, CuffId = m.Id, Attachment = a }).ToList(),
                                OwnerType = m.ResidentId == g.OwnerId ? "Owner" : "Member",
                                MessageTimeStamp = m.CreatedOn,
                            };
                        }).ToList(),
                        BaseUrl = req.AttachmentsBase(),
                    });
                }
            });

            // Send (SmileApi//Smile/SendGroupMessage); the sender is the caller's resident.
            authed.MapPost("SendGroupMessage", (GroupMessagePost body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var files = (body?.Files ?? new()).Where(f => !string.IsNullOrWhiteSpace(f?.File)).ToList();
                if (body == null || (string.IsNullOrWhiteSpace(body.Message) && files.Count == 0))
                    return Replies.GW(null, 400, "Please type a message or attach a file.");
                lock (store.Lock)
                {
                    var g = MemberGroup(store, me, body.GroupId);
                    if (g == null) return Replies.GW(null, 403, "You are not a member of this group.");
                    var names = new List<string>();
                    foreach (var f in files)
                    {
                        var name = store.SaveAttachment(f.File, f.Extension);
                        if (name == null) return Replies.GW(null, 400, "An attachment could not be read.");
                        names.Add(name);
                    }
                    store.Messages.Add(new Message
                    {
                        Id = store.NewId(),
                        GroupId = g.Id,
                        ResidentId = MyResident(me),
                        FromUserId = me.Id,
                        Text = body.Message ?? "",
                        CreatedOn = DateTime.Now,
                        ReadBy = new List<int> { me.Id },
                        Attachments = names,
                    });
                    return Replies.GW(new { Message = "Message sent successfully.", Status = "Success" });
                }
            });

            // Body: a bare array of message ids; only the sender may delete (IsValid false otherwise, nothing removed).
            authed.MapPost("DeleteGroupMessage", (List<int> ids, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                lock (store.Lock)
                {
                    var found = (ids ?? new()).Select(id => store.Messages.FirstOrDefault(m => m.Id == id && m.GroupId > 0 && !m.IsDeleted)).ToList();
                    var valid = found.Count > 0 && found.All(m => m != null && m.FromUserId == me.Id);
                    if (valid) found.ForEach(m => m.IsDeleted = true);
                    return Replies.GW(new { IsRemoved = valid, IsValid = valid });
                }
            });

            // MarkasReadForGroupMessages?userId=&groupId= (trailing space trimmed by the server).
            authed.MapGet("MarkasReadForGroupMessages", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                lock (store.Lock)
                {
                    var g = MemberGroup(store, me, ctx.Request.QInt("groupId"));
                    if (g == null) return Replies.GW(null, 403, "You are not a member of this group.");
                    store.MarkRead(me, store.GroupThread(me, g.Id));
                    return Replies.GW(new { GroupId = g.Id, UnreadCount = store.GroupThread(me, g.Id).Count(m => store.Unread(me, m)) });
                }
            });
        }

        /// <summary>The caller's own resident id (resident users), else 0.</summary>
        static int MyResident(User me) => me.IsResident ? me.ResidentIds.FirstOrDefault() : 0;

        static ResidentGroup MemberGroup(Store store, User me, int groupId)
        {
            var mine = MyResident(me);
            return store.ResidentGroups.FirstOrDefault(g => g.Id == groupId && mine != 0 && g.Residents.Contains(mine));
        }

        static ResidentGroup OwnedGroup(Store store, User me, int groupId, out string error)
        {
            var g = MemberGroup(store, me, groupId);
            error = g == null ? "Group not found." : g.OwnerId != MyResident(me) ? "Only the group owner can change it." : null;
            return error == null ? g : null;
        }

        /// <summary>The other members: distinct residents of the caller's community, without the caller's own.</summary>
        static List<int> Members(Store store, User me, List<int> ids, out string error)
        {
            var mine = MyResident(me);
            var list = (ids ?? new()).Where(id => id != mine).Distinct().ToList();
            error = list.All(id => store.ResidentById(id)?.FacilityId == me.FacilityId) ? null : "Unknown resident in the selection.";
            return list;
        }
    }
}
