// Stands in for the web server's messaging routes under SmileApi/Smile (family F2C, resident R2C,
// resident-to-resident/staff R2R): reads, sends (with attachments), edit, approve, deletes, mark-as-read,
// the admins' resident lists with unread/pending counts, the notify host's two bulk-push URLs and FCM's delivery.
using System.Globalization;
using System.Text.Json;

namespace SmileServer.Endpoints
{
    public static class Messaging
    {
        /// <summary>MessagePostResquestModel / DirectoryPostTwoWayMessageModel.</summary>
        public class MessagePost
        {
            public int UserId { get; set; }
            public int ToUserId { get; set; }
            public int ResidentId { get; set; }
            public int[] SelectedResidents { get; set; }
            public string MessageContent { get; set; }
            public string Attachement { get; set; }
            public string FileExtension { get; set; }
            public int RoleId { get; set; }
            public int ModuleId { get; set; }
            public string ModuleKey { get; set; }
            public List<Attachments.FileInput> Files { get; set; }
        }

        public class EditRequest
        {
            public int MessageId { get; set; }
            public string MessageContent { get; set; }
        }

        public class ApproveRequest
        {
            public int MessageId { get; set; }
            public int ResidentId { get; set; }
            public string ModuleKey { get; set; }
        }

        public class NotificationRequest
        {
            public List<string> Tokens { get; set; }
            public string Message { get; set; }
            public int BadgeCount { get; set; }
        }

        static readonly CultureInfo En = CultureInfo.GetCultureInfo("en-US");

        public static void MapMessaging(this WebApplication app)
        {
            var authed = app.SmileApiAuthed();

            // Non-Sunrise family: a bare MessagesModel (not wrapped).
            authed.MapGet("GetMessages", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var residentId = ctx.Request.QInt("residentId");
                lock (store.Lock)
                {
                    var error = CheckResident(store, me, residentId);
                    if (error != null) return Replies.Obj(new { Messages = new List<object>(), Status = error });
                    return Replies.Obj(MessagesModel(store, ctx.Request, store.Thread(me, store.OwnModuleFor(me, F2C), residentId), 0, 0));
                }
            });

            // The thread of residentId (F2C/R2C) or with residentId (R2R); Sunrise and non-Sunrise forms.
            foreach (var route in new[] { "GetMessagesUpdated_V2", "GetMessagesUpdated", "GetMessagesForStaffUpdated" })
                authed.MapGet(route, (HttpContext ctx, Store store) =>
                {
                    var req = ctx.Request;
                    var me = ctx.Caller();
                    var moduleId = req.QInt("moduleId", F2C);
                    var id = req.QInt("residentId");
                    lock (store.Lock)
                    {
                        var error = moduleId == R2R ? CheckParty(store, me, id) : CheckResident(store, me, id);
                        if (error != null) return Replies.GW(null, 403, error);
                        return Replies.GW(MessagesModel(store, req, store.Thread(me, moduleId, id), req.QInt("pageNumber"), req.QInt("pagecount")));
                    }
                });

            // Non-Sunrise admin: F2C thread of the resident, flat Result.Messages.
            authed.MapGet("GetMessagesForAdmin", (HttpContext ctx, Store store) =>
            {
                var req = ctx.Request;
                var me = ctx.Caller();
                var residentId = req.QInt("residentId");
                lock (store.Lock)
                {
                    var error = CheckResident(store, me, residentId);
                    if (error != null) return Replies.GW(null, 403, error);
                    return Replies.GW(MessagesModel(store, req, store.Thread(me, F2C, residentId), req.QInt("pageNumber"), req.QInt("pagecount")));
                }
            });

            // SaveMessageUpdated (non-Sunrise family), SendMessageUpdated (also reached as SmileApi//Smile/...);
            // SaveMessageForOthers (non-Sunrise admin and staff) and SendMessageFromStaff (Sunrise staff):
            // a staff member's message waits for an admin's approval before the family/resident sees it.
            foreach (var route in new[] { "SaveMessageUpdated", "SendMessageUpdated" })
                authed.MapPost(route, (MessagePost body, HttpContext ctx, Store store) => Send(ctx, store, body, approved: true));
            foreach (var route in new[] { "SaveMessageForOthers", "SendMessageFromStaff" })
                authed.MapPost(route, (MessagePost body, HttpContext ctx, Store store) =>
                    Send(ctx, store, body, approved: !ctx.Caller().IsStaff));

            // Edit: admins, or the sender.
            authed.MapPost("UpdateMessage", (EditRequest body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                if (string.IsNullOrWhiteSpace(body?.MessageContent)) return Replies.GW(null, 400, "Please enter the message text.");
                lock (store.Lock)
                {
                    var m = Find(store, me, body.MessageId);
                    if (m == null) return Replies.GW(null, 404, "Message not found.");
                    if (!me.IsAdmin && m.FromUserId != me.Id) return Replies.GW(null, 403, "You can only edit your own messages.");
                    m.Text = body.MessageContent;
                    return Replies.GW(new { Message = "Message updated successfully." });
                }
            });

            // Approve (admins only); ModuleKey is always "F2C" from the app, so it is not used.
            authed.MapPost("ApproveMessage", (ApproveRequest body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                if (!me.IsAdmin) return Replies.GW(null, 403, "Only an administrator can approve messages.");
                lock (store.Lock)
                {
                    var m = Find(store, me, body?.MessageId ?? 0);
                    if (m == null || (body.ResidentId != 0 && m.ModuleId != R2R && m.ResidentId != body.ResidentId))
                        return Replies.GW(null, 404, "Message not found.");
                    m.IsApproved = true;
                    return Replies.GW(new { Message = "Message approved successfully." });
                }
            });

            // Admin/staff delete for everyone: body DeleteMessagesRequest (ids, enterprise ids, division id);
            // an enterprise id removes every copy of that broadcast. Staff may only delete their own.
            authed.MapPost("DeleteMessage", (JsonElement body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var ids = Ints(body, "MessageIds", "Item1");
                var enterprise = Ints(body, "EnterpriseMessageIds", "Item2");
                lock (store.Lock)
                {
                    var targets = ids.Concat(enterprise).Select(id => Find(store, me, id)).ToList();
                    var valid = targets.All(m => m != null && (me.IsAdmin || m.FromUserId == me.Id));
                    var removed = 0;
                    if (valid && targets.Count > 0)
                        foreach (var m in targets)
                        {
                            var copies = enterprise.Contains(m.Id) && m.BatchId != 0
                                ? store.Messages.Where(x => x.BatchId == m.BatchId).ToList() : new List<Message> { m };
                            foreach (var c in copies.Where(c => !c.IsDeleted)) { c.IsDeleted = true; removed++; }
                        }
                    return Replies.GW(new { IsRemoved = removed > 0, IsValid = valid });
                }
            });

            // Delete from the user's own view (for everyone when the user sent it). Replies exactly true/false.
            authed.MapGet("DeleteMessageForFamilyUser", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var ids = ctx.Request.QInts("messageIds");
                lock (store.Lock)
                {
                    var found = ids.Select(id => Find(store, me, id)).Where(m => m != null).ToList();
                    foreach (var m in found)
                    {
                        if (m.FromUserId == me.Id) m.IsDeleted = true;
                        else m.HiddenFor.Add(me.Id);
                    }
                    return Replies.Bool(found.Count > 0);
                }
            });

            // Family (Sunrise and not): the F2C thread of the resident is read.
            authed.MapGet("MarkAllUnreadMessageReadForByFamilyUser", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var residentId = ctx.Request.QInt("residentId");
                lock (store.Lock)
                {
                    store.MarkRead(me, store.Thread(me, store.OwnModuleFor(me, F2C), residentId));
                    return Replies.GW(true);
                }
            });

            // R2R thread with toResidentId; F2C/R2C thread of residentId; non-Sunrise admin, F2C.
            authed.MapGet("MarkasReadByR2R", (HttpContext ctx, Store store) =>
                MarkRead(ctx, store, R2R, ctx.Request.QInt("toResidentId")));
            authed.MapGet("MarkasReadByR2C", (HttpContext ctx, Store store) =>
                MarkRead(ctx, store, ctx.Request.QInt("moduleId", R2C), ctx.Request.QInt("residentId")));
            authed.MapGet("MarkAllUnreadMessageReadForAdmin", (HttpContext ctx, Store store) =>
                MarkRead(ctx, store, F2C, ctx.Request.QInt("residentId")));

            // Non-Sunrise admin: residents of the division with F2C unread and pending counts.
            authed.MapGet("GetResidentsByCommunitcation", (HttpContext ctx, Store store) =>
                ResidentList(ctx, store, F2C, requireResidentUser: false));
            // Sunrise "Resident Chat": residents with a resident user, R2C counts (moduleKey=2).
            authed.MapGet("GetResidentsByCommunicationUpdated", (HttpContext ctx, Store store) =>
                ResidentList(ctx, store, ctx.Request.QInt("moduleKey", R2C), requireResidentUser: true));
            // SunriseAdminResidentsForMessaging (Sunrise "Family Chat", moduleId=1): the same by moduleId.
            authed.MapGet("GetResidentUsersForAdmin", (HttpContext ctx, Store store) =>
            {
                var moduleId = ctx.Request.QInt("moduleId", R2C);
                return ResidentList(ctx, store, moduleId, requireResidentUser: moduleId == R2C);
            });

            // The notify host (absolute URLs, reached at this server's root): the request is recorded.
            foreach (var platform in new[] { "IOS", "ANDROID" })
                app.MapPost("api/smile/SendBulkNotificationTo" + platform, (NotificationRequest body, HttpContext ctx, Store store) =>
                {
                    if (body?.Tokens == null || body.Tokens.Count == 0) return Replies.GW(null, 400, "No device tokens given.");
                    lock (store.Lock)
                        store.PushNotifications.Add(new PushNotification
                        {
                            Platform = platform,
                            Tokens = body.Tokens,
                            Waiting = body.Tokens.ToList(),
                            Message = body.Message,
                            BadgeCount = body.BadgeCount,
                            FromUserId = ctx.ResolveCaller()?.Id ?? 0,
                            Time = DateTime.Now,
                        });
                    return Replies.GW($"Notification sent to {body.Tokens.Count} {platform} device(s).");
                });

            // In place of FCM: a phone fetches the pushes waiting for its token, each once (title, body).
            app.MapGet("fcm/{token}", (string token, Store store) =>
            {
                lock (store.Lock)
                    return store.PushNotifications.Where(p => p.Waiting.Remove(token)).Select(p => new { Title = "Smile", Body = p.Message }).ToList();
            });
        }

        const int F2C = Store.F2C, R2C = Store.R2C, R2R = Store.R2R;

        /// <summary>Family/resident users read the F2C-style thread they write in (R2C for Sunrise resident users).</summary>
        static int OwnModuleFor(this Store store, User me, int fallback) => Store.IsCommunity(me) ? fallback : store.OwnModule(me);

        /// <summary>Null when the caller may read/write the F2C/R2C thread of this resident, else the reason.</summary>
        static string CheckResident(Store store, User me, int residentId)
        {
            var r = store.ResidentById(residentId);
            if (Store.IsCommunity(me))
                return r == null || r.FacilityId == me.FacilityId ? null : "This resident is not in your community.";
            return me.ResidentIds.Contains(residentId) ? null : "You can only see the messages of your own resident.";
        }

        /// <summary>Null when `id` is another person (user or resident) of the caller's community.</summary>
        static string CheckParty(Store store, User me, int id)
        {
            var facility = store.UserById(id)?.FacilityId ?? store.ResidentById(id)?.FacilityId;
            if (facility != me.FacilityId) return "Unknown recipient.";
            return store.PartyIds(me.Id).Contains(id) ? "You cannot message yourself." : null;
        }

        /// <summary>A message the caller can see, by id.</summary>
        static Message Find(Store store, User me, int id) =>
            store.Messages.FirstOrDefault(m => m.Id == id && m.GroupId == 0 && store.Visible(me, m));

        /// <summary>MessagesModel: both the flat (Messages) and the nested (Result.Messages) forms, plus BaseUrl.
        /// The newest `count` messages of page `page` (1-based; 0 or less means all), oldest first.</summary>
        static object MessagesModel(Store store, HttpRequest req, IEnumerable<Message> thread, int page, int count)
        {
            var list = thread.OrderByDescending(m => m.CreatedOn).ThenByDescending(m => m.Id).ToList();
            if (count > 0) list = list.Skip((Math.Max(page, 1) - 1) * count).Take(count).ToList();
            list.Reverse();
            var messages = list.Select(m => ToModel(store, req, m)).ToList();
            var baseUrl = req.AttachmentsBase();
            return new { Messages = messages, Result = new { Messages = messages, BaseUrl = baseUrl }, BaseUrl = baseUrl };
        }

        static object ToModel(Store store, HttpRequest req, Message m)
        {
            var from = store.UserById(m.FromUserId);
            return new
            {
                MessageId = m.Id,
                Message = m.Text,
                TimeStamp = m.CreatedOn,
                m.IsApproved,
                m.IsEnterpriseMessage,
                Attachment = m.Attachments.FirstOrDefault(),
                Day = m.CreatedOn.ToString("dddd", En),
                m.ResidentId,
                CommincationUser = new
                {
                    UserId = m.FromUserId,
                    from?.Name,
                    from?.ProfilePath,
                    AbsoluteProfilePath = string.IsNullOrEmpty(from?.ProfilePath) ? null : req.AttachmentsBase() + from.ProfilePath,
                    Role = from?.RoleId ?? 0,
                    Title = from?.RoleName,
                    from?.AboutMe,
                },
                Attachments = m.Attachments.Select((a, i) => new { Id = i + 1, CuffId = m.Id, Attachment = a }).ToList(),
            };
        }

        static IResult Send(HttpContext ctx, Store store, MessagePost body, bool approved)
        {
            var me = ctx.Caller();
            if (body == null) return Replies.GW(null, 400, "No message given.");
            var files = (body.Files ?? new()).Where(f => !string.IsNullOrWhiteSpace(f?.File)).ToList();
            if (files.Count == 0 && !string.IsNullOrWhiteSpace(body.Attachement))
                files.Add(new Attachments.FileInput { File = body.Attachement, Extension = body.FileExtension });
            if (string.IsNullOrWhiteSpace(body.MessageContent) && files.Count == 0)
                return Replies.GW(null, 400, "Please type a message or attach a file.");

            lock (store.Lock)
            {
                var moduleId = body.ModuleId > 0 ? body.ModuleId
                    : store.MessageModules.FirstOrDefault(x => string.Equals(x.Abbreviation, body.ModuleKey, StringComparison.OrdinalIgnoreCase))?.Id
                      ?? store.OwnModuleFor(me, F2C);
                var to = body.SelectedResidents?.Where(id => id > 0).Distinct().ToList() ?? new();
                if (to.Count == 0) to.Add(moduleId == R2R ? body.ToUserId : body.ResidentId);
                foreach (var id in to)
                {
                    var error = moduleId == R2R ? CheckParty(store, me, id)
                        : store.ResidentById(id) == null ? "Unknown resident." : CheckResident(store, me, id);
                    if (error == null && !Store.IsCommunity(me) && moduleId != R2R && moduleId != store.OwnModule(me))
                        error = "You cannot write in this conversation.";
                    if (error != null) return Replies.GW(null, 403, error);
                }

                var names = new List<string>();
                foreach (var f in files)
                {
                    var name = store.SaveAttachment(f.File, f.Extension ?? body.FileExtension);
                    if (name == null) return Replies.GW(null, 400, "An attachment could not be read.");
                    names.Add(name);
                }

                var batch = store.NewId();
                foreach (var id in to)
                    store.Messages.Add(new Message
                    {
                        Id = store.NewId(),
                        ModuleId = moduleId,
                        ResidentId = moduleId == R2R ? (me.IsResident ? me.ResidentIds.FirstOrDefault() : 0) : id,
                        FromUserId = me.Id,
                        ToUserId = moduleId == R2R ? id : 0,
                        Text = body.MessageContent ?? "",
                        CreatedOn = DateTime.Now,
                        ReadBy = new List<int> { me.Id },
                        IsApproved = approved,
                        IsEnterpriseMessage = Store.IsCommunity(me) && to.Count > 1,
                        BatchId = batch,
                        Attachments = names.ToList(),
                    });
            }
            return Replies.GW(new
            {
                Message = approved ? "Message sent successfully." : "Message sent; it will be shown once an administrator approves it.",
                Status = "Success",
            });
        }

        /// <summary>NotificationModel after marking the thread read: the caller's remaining unread count and the other side's tokens.</summary>
        static IResult MarkRead(HttpContext ctx, Store store, int moduleId, int id)
        {
            var me = ctx.Caller();
            lock (store.Lock)
            {
                var error = moduleId == R2R ? CheckParty(store, me, id) : CheckResident(store, me, id);
                if (error != null) return Replies.GW(null, 403, error);
                store.MarkRead(me, store.Thread(me, moduleId, id));
                List<int> others;
                if (moduleId == R2R) others = store.PartyIds(id).Where(x => store.UserById(x) != null).ToList();
                else if (Store.IsCommunity(me))
                    others = (moduleId == R2C ? store.ResidentUsersOf(id) : store.FamilyUsersOf(id)).Select(u => u.Id).ToList();
                else others = store.Users.Where(u => u.FacilityId == me.FacilityId && Store.IsCommunity(u)).Select(u => u.Id).ToList();
                var tokens = store.TokensOf(others);
                return Replies.GW(new { Region = "en-US", UnreadMessagesCount = store.UnreadCount(me, moduleId), MobileTokens = tokens, Tokens = tokens });
            }
        }

        /// <summary>ResidentByCommunication list for the admin/staff messaging menus: the residents of divisionId
        /// (all the caller's divisions when 0) with the caller's unread and the pending counts of that module.</summary>
        static IResult ResidentList(HttpContext ctx, Store store, int moduleId, bool requireResidentUser)
        {
            var me = ctx.Caller();
            var divisionId = ctx.Request.QInt("divisionId");
            lock (store.Lock)
            {
                var divisions = divisionId > 0 ? new List<int> { divisionId } : me.DivisionIds;
                var residents = store.Residents
                    .Where(r => r.FacilityId == me.FacilityId && divisions.Contains(r.DivisionId))
                    .Where(r => !requireResidentUser || store.ResidentUsersOf(r.Id).Any())
                    .OrderBy(r => r.Name)
                    .Select(r =>
                    {
                        var thread = store.Thread(me, moduleId, r.Id).ToList();
                        var unread = thread.Count(m => store.Unread(me, m));
                        var last = thread.OrderBy(m => m.CreatedOn).LastOrDefault();
                        var users = moduleId == R2C ? store.ResidentUsersOf(r.Id) : store.FamilyUsersOf(r.Id);
                        var tokens = store.TokensOf(users.Select(u => u.Id));
                        return new
                        {
                            r.Id,
                            ResidentId = r.Id,
                            r.Name,
                            LastContact = last?.CreatedOn.ToString("MM/dd/yyyy hh:mm tt", En),
                            ProfilePath = r.Photo,
                            UnReadMessages = unread,
                            UnreadMessagesCount = unread,
                            PendingMessagesCount = thread.Count(m => !m.IsApproved),
                            IsResidentUserExists = store.ResidentUsersOf(r.Id).Any(),
                            IsFamilyUserExists = store.FamilyUsersOf(r.Id).Any(),
                            Region = "en-US",
                            MobileTokens = tokens,
                            Tokens = tokens,
                        };
                    }).ToList();
                return Replies.GW(residents);
            }
        }

        /// <summary>An int array member of the DeleteMessagesRequest body under any of the names (case-insensitive).</summary>
        static List<int> Ints(JsonElement body, params string[] names)
        {
            if (body.ValueKind != JsonValueKind.Object) return new();
            foreach (var p in body.EnumerateObject())
                if (names.Any(n => string.Equals(n, p.Name, StringComparison.OrdinalIgnoreCase)) && p.Value.ValueKind == JsonValueKind.Array)
                    return p.Value.EnumerateArray().Where(v => v.ValueKind == JsonValueKind.Number).Select(v => v.GetInt32()).ToList();
            return new();
        }
    }
}
