// Stands in for the web server's messaging tables: one-to-one messages (F2C/R2C threads per resident,
// R2R threads between two people), resident groups and their messages, and the push fan-out requests
// the app posts to the notify host. Also seeds extra residents/users (keys MessagingResidents and
// MessagingUsers of seed.json) so that groups and resident-to-resident chat have people to work with.
namespace SmileServer
{
    public partial class Store
    {
        public const int F2C = 1, R2C = 2, R2R = 3;

        // Seeded and posted
        public List<Message> Messages { get; set; } = new();
        public List<ResidentGroup> ResidentGroups { get; set; } = new();
        public List<PushNotification> PushNotifications { get; set; } = new();

        // Seed-only: appended to Residents/Users (these keys come after them in seed.json).
        public List<Resident> MessagingResidents { get => null; set => Residents.AddRange(value); }
        public List<User> MessagingUsers { get => null; set => Users.AddRange(value); }

        /// <summary>Admin and staff are the "community" side of F2C/R2C threads.</summary>
        public static bool IsCommunity(User u) => u.IsAdmin || u.IsStaff;

        /// <summary>Every id that stands for the same person: a resident user's user id and resident id go together.</summary>
        public HashSet<int> PartyIds(int id)
        {
            var set = new HashSet<int> { id };
            var u = UserById(id);
            if (u != null && u.IsResident) set.UnionWith(u.ResidentIds);
            if (ResidentById(id) != null)
                set.UnionWith(Users.Where(x => x.IsResident && x.ResidentIds.Contains(id)).Select(x => x.Id));
            return set;
        }

        public int FacilityOf(Message m) => UserById(m.FromUserId)?.FacilityId ?? 0;

        /// <summary>Whether the user takes part in the message's thread or group.</summary>
        public bool Participates(User me, Message m)
        {
            if (m.GroupId > 0)
            {
                var g = ResidentGroups.FirstOrDefault(x => x.Id == m.GroupId);
                return g != null && me.IsResident && me.ResidentIds.Any(g.Residents.Contains);
            }
            if (m.ModuleId == R2R)
            {
                var mine = PartyIds(me.Id);
                return mine.Contains(m.FromUserId) || mine.Contains(m.ToUserId);
            }
            if (IsCommunity(me)) return FacilityOf(m) == me.FacilityId;
            return me.ResidentIds.Contains(m.ResidentId) && m.ModuleId == OwnModule(me);
        }

        /// <summary>The F2C/R2C thread a family or resident user writes in: resident users of a Sunrise site use R2C, everyone else F2C.</summary>
        public int OwnModule(User me) => me.IsResident && CommunityById(me.FacilityId)?.IsSunrise == true ? R2C : F2C;

        /// <summary>Not deleted, not hidden by this user, and approved unless the user is staff/admin or wrote it.</summary>
        public bool Visible(User me, Message m) =>
            !m.IsDeleted && !m.HiddenFor.Contains(me.Id) && Participates(me, m) &&
            (m.IsApproved || IsCommunity(me) || m.FromUserId == me.Id);

        /// <summary>Visible, from someone else (the other side, in F2C/R2C threads) and not yet read by this user.</summary>
        public bool Unread(User me, Message m)
        {
            if (m.FromUserId == me.Id || m.ReadBy.Contains(me.Id) || !Visible(me, m)) return false;
            if (m.GroupId > 0 || m.ModuleId == R2R) return true;
            var from = UserById(m.FromUserId);
            return from != null && IsCommunity(from) != IsCommunity(me);
        }

        /// <summary>The thread a reader sees: F2C/R2C of resident `id`, or R2R between the reader and `id` (a user or resident id).</summary>
        public IEnumerable<Message> Thread(User me, int moduleId, int id)
        {
            if (moduleId == R2R)
            {
                var mine = PartyIds(me.Id);
                var other = PartyIds(id);
                return Messages.Where(m => m.GroupId == 0 && m.ModuleId == R2R && Visible(me, m) &&
                    ((mine.Contains(m.FromUserId) && other.Contains(m.ToUserId)) || (other.Contains(m.FromUserId) && mine.Contains(m.ToUserId))));
            }
            return Messages.Where(m => m.GroupId == 0 && m.ModuleId == moduleId && m.ResidentId == id && Visible(me, m));
        }

        public IEnumerable<Message> GroupThread(User me, int groupId) =>
            Messages.Where(m => m.GroupId == groupId && groupId > 0 && Visible(me, m));

        /// <summary>Marks messages read by the user; returns how many changed.</summary>
        public int MarkRead(User me, IEnumerable<Message> messages)
        {
            var n = 0;
            foreach (var m in messages.ToList())
                if (Unread(me, m)) { m.ReadBy.Add(me.Id); n++; }
            return n;
        }

        /// <summary>All unread messages of the user (optionally of one module; groups have module 0).</summary>
        public int UnreadCount(User me, int? moduleId = null) =>
            Messages.Count(m => (moduleId == null || (m.GroupId == 0 && m.ModuleId == moduleId)) && Unread(me, m));

        /// <summary>Active push tokens of these users, in the app's GetMobileTokens shape.</summary>
        public List<object> TokensOf(IEnumerable<int> userIds)
        {
            var ids = userIds.ToHashSet();
            return MobileTokens.Select((t, i) => (t, i)).Where(x => x.t.IsActive && ids.Contains(x.t.UserId))
                .Select(x => (object)new { Id = x.i + 1, x.t.UserId, x.t.DeviceType, x.t.Token, x.t.IsActive }).ToList();
        }

        public IEnumerable<User> ResidentUsersOf(int residentId) => Users.Where(u => u.IsResident && u.ResidentIds.Contains(residentId));
        public IEnumerable<User> FamilyUsersOf(int residentId) => Users.Where(u => u.IsFamily && u.ResidentIds.Contains(residentId));
    }

    public class Message
    {
        public int Id { get; set; }
        /// <summary>1 F2C, 2 R2C, 3 R2R; 0 for group messages.</summary>
        public int ModuleId { get; set; }
        /// <summary>F2C/R2C: the resident the thread is about; R2R and groups: the sender's own resident.</summary>
        public int ResidentId { get; set; }
        public int FromUserId { get; set; }
        /// <summary>R2R only: the other party, a user id or a resident id.</summary>
        public int ToUserId { get; set; }
        public int GroupId { get; set; }
        public string Text { get; set; }
        public DateTime CreatedOn { get; set; }
        /// <summary>User ids that have read it (the sender included).</summary>
        public List<int> ReadBy { get; set; } = new();
        public bool IsApproved { get; set; } = true;
        public bool IsDeleted { get; set; }
        /// <summary>Sent by staff/admin to several residents at once; BatchId links the copies.</summary>
        public bool IsEnterpriseMessage { get; set; }
        public int BatchId { get; set; }
        /// <summary>Stored file names (see Attachments.cs).</summary>
        public List<string> Attachments { get; set; } = new();
        /// <summary>Users who deleted it for themselves only.</summary>
        public List<int> HiddenFor { get; set; } = new();
    }

    public class ResidentGroup
    {
        public int Id { get; set; }
        public int FacilityId { get; set; }
        public string Name { get; set; }
        /// <summary>The owner's resident id.</summary>
        public int OwnerId { get; set; }
        /// <summary>Member resident ids, the owner included.</summary>
        public List<int> Residents { get; set; } = new();
    }

    public class PushNotification
    {
        public string Platform { get; set; }
        public List<string> Tokens { get; set; } = new();
        /// <summary>The tokens whose phones have not fetched it yet.</summary>
        public List<string> Waiting { get; set; } = new();
        public string Message { get; set; }
        public int BadgeCount { get; set; }
        public int FromUserId { get; set; }
        public DateTime Time { get; set; }
    }
}
