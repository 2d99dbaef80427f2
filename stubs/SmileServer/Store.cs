// Stands in for the web server's database: one in-memory store per server instance, seeded from seed.json
// (communities, divisions, residents, users of each role, menus, activities, versions) and holding
// everything the app posts afterwards. Lock on Store.Lock around every read-modify-write.
// It is partial: endpoint files may add their own lists in a `partial class Store` of their own.
using System.Text.Json;

namespace SmileServer
{
    public partial class Store
    {
        public readonly object Lock = new();
        int nextId = 100000;

        // Seeded (keys of seed.json)
        public List<Community> Communities { get; set; } = new();
        public List<Division> Divisions { get; set; } = new();
        public List<Resident> Residents { get; set; } = new();
        public List<User> Users { get; set; } = new();
        public List<Activity> Activities { get; set; } = new();
        public List<MessageModule> MessageModules { get; set; } = new();
        public List<AppVersion> AppVersions { get; set; } = new();

        // Posted at run time
        public Dictionary<string, Session> Sessions { get; set; } = new();
        public List<UserConsentRecord> Consents { get; set; } = new();
        public List<MobileToken> MobileTokens { get; set; } = new();
        public List<ErrorReport> ErrorReports { get; set; } = new();
        public List<PasswordReset> PasswordResets { get; set; } = new();

        public static string DefaultSeedPath =>
            Path.Combine(Path.GetDirectoryName(typeof(Store).Assembly.Location) ?? AppContext.BaseDirectory, "seed.json");

        public static Store Load(string seedPath)
        {
            var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(seedPath), Replies.Json);
            var today = DateTime.Today;
            foreach (var a in store.Activities)
            {
                var day = today.AddDays(a.Day);
                a.FromTime = day + TimeSpan.Parse(a.From);
                a.ToTime = day + TimeSpan.Parse(a.To);
            }
            return store;
        }

        /// <summary>A fresh id for anything created at run time (above every seeded id).</summary>
        public int NewId() => Interlocked.Increment(ref nextId);

        public Community CommunityById(int id) => Communities.FirstOrDefault(c => c.Id == id);
        public Community CommunityBySubDomain(string sub) =>
            Communities.FirstOrDefault(c => string.Equals(c.SubDomain, sub, StringComparison.OrdinalIgnoreCase));
        /// <summary>siteName is the community name with its spaces removed (as the app sends it).</summary>
        public Community CommunityBySiteName(string siteName) =>
            Communities.FirstOrDefault(c => string.Equals(c.SiteName, siteName?.Replace(" ", ""), StringComparison.OrdinalIgnoreCase));
        public Division DivisionById(int id) => Divisions.FirstOrDefault(d => d.Id == id);
        public Resident ResidentById(int id) => Residents.FirstOrDefault(r => r.Id == id);
        public User UserById(int id) => Users.FirstOrDefault(u => u.Id == id);
        public User UserByLogin(string name) => Users.FirstOrDefault(u =>
            string.Equals(u.UserName, name, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(u.Email, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>The user a live token belongs to, or null.</summary>
        public User UserByToken(string token)
        {
            if (string.IsNullOrWhiteSpace(token)) return null;
            lock (Lock)
                return Sessions.TryGetValue(token.Trim(), out var s) ? UserById(s.UserId) : null;
        }
    }

    public class Community
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string SubDomain { get; set; }
        public string SourceCode { get; set; }
        public string Logo { get; set; }
        public string LogoPath { get; set; }
        public bool ShowRsvpFlag { get; set; }
        public bool ShowMaintenenceFlag { get; set; }
        public bool IsMessageMenuSelected { get; set; }
        public bool ShowFamilyChat { get; set; }
        public bool ShowResidentChat { get; set; }
        public string ReviewLink { get; set; }
        public SiteSettings Settings { get; set; } = new() { IsEmpty = true };
        public List<RoleMenu> RoleMenus { get; set; } = new();
        public string SiteName => Name.Replace(" ", "");
        public bool IsSunrise => string.Equals(SourceCode, "sunrise", StringComparison.OrdinalIgnoreCase);
    }

    public class RoleMenu
    {
        public string RoleName { get; set; }
        public List<string> DashboardItems { get; set; } = new();
    }

    /// <summary>GetSiteSettings result (the app's SunriseConfigurationResponseModel); IsEmpty true means "use built-in defaults".</summary>
    public class SiteSettings
    {
        public string LogoUrl { get; set; }
        public string SunriseUpcomingColor1 { get; set; }
        public string SunriseUpcomingColor2 { get; set; }
        public string SunriseResidentUpcomingColor1 { get; set; }
        public string SunriseResidentUpcomingColor2 { get; set; }
        public string SmileUpcomingColor1 { get; set; }
        public string SmileUpcomingColor2 { get; set; }
        public string SmileUpcomingColor3 { get; set; }
        public string MessageFrameColorGray { get; set; }
        public string MessageFrameColorOrange { get; set; }
        public string MessageFrameColorPurple { get; set; }
        public string SmileMessageOtherFrame { get; set; }
        public string SmileMessageFrameOutline { get; set; }
        public string CoolGray { get; set; }
        public string SmileBlue { get; set; }
        public string BasePurple { get; set; }
        public string MessageGray { get; set; }
        public string MessageOrange { get; set; }
        public string SelectedMessagePurple { get; set; }
        public string BackgroundMessagePurple { get; set; }
        public string SunriseBlue { get; set; }
        public string SunriseOrange { get; set; }
        public string CalendarUrl { get; set; }
        public string MessagesUrl { get; set; }
        public string ResidentMessagesUrl { get; set; }
        public string MBSReportUrl { get; set; }
        public string MemorableMomentUrl { get; set; }
        public string SmileGalleryUrl { get; set; }
        public string LifestoryUrl { get; set; }
        public string ReviewUrl { get; set; }
        public string MenusUrl { get; set; }
        public string NewslettersUrl { get; set; }
        public string ActivitiesUrl { get; set; }
        public string GameUrl { get; set; }
        public string StaffDirectoryUrl { get; set; }
        public string ResidentDirectoryUrl { get; set; }
        public string AlertEventUrl { get; set; }
        public string VirtualTourUrl { get; set; }
        public string ClubUrl { get; set; }
        public string MaintainanceUrl { get; set; }
        public string SocialRecordUrl { get; set; }
        public bool IsEmpty { get; set; }
    }

    public class Division
    {
        public int Id { get; set; }
        public int FacilityId { get; set; }
        public string Name { get; set; }
    }

    public class Resident
    {
        public int Id { get; set; }
        public int FacilityId { get; set; }
        public int DivisionId { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public string Phone { get; set; }
        public string Description { get; set; }
        public string Photo { get; set; }
        /// <summary>The day the resident's membership expires (the app warns at log-in on that day).</summary>
        public DateTime? MembershipExpires { get; set; }
    }

    public class User
    {
        public int Id { get; set; }
        public int FacilityId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public int RoleId { get; set; }
        /// <summary>"Admin", "Staff", "ResidentUser", anything else is a family user.</summary>
        public string RoleName { get; set; }
        public string Phone { get; set; }
        public string AboutMe { get; set; }
        public string ProfilePath { get; set; }
        /// <summary>Admin and staff: the divisions they work in.</summary>
        public List<int> DivisionIds { get; set; } = new();
        /// <summary>Resident user: their own resident; family user: their relatives.</summary>
        public List<int> ResidentIds { get; set; } = new();
        public Permission Permission { get; set; }
        public bool IsForcePasswordUpdate { get; set; }

        public bool IsAdmin => string.Equals(RoleName, "Admin", StringComparison.OrdinalIgnoreCase);
        public bool IsStaff => string.Equals(RoleName, "Staff", StringComparison.OrdinalIgnoreCase);
        public bool IsResident => string.Equals(RoleName, "ResidentUser", StringComparison.OrdinalIgnoreCase);
        public bool IsFamily => !IsAdmin && !IsStaff && !IsResident;
    }

    public class Permission
    {
        public int ModuleId { get; set; }
        public bool CanAdd { get; set; }
        public bool CanRead { get; set; }
        public bool CanDelete { get; set; }
        public bool CanUpdate { get; set; }
    }

    public class Activity
    {
        public int Id { get; set; }
        public int FacilityId { get; set; }
        public int DivisionId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        /// <summary>Seed: days from today, and "HH:mm" times; FromTime/ToTime are computed at load.</summary>
        public int Day { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public int RsvpLimit { get; set; }
        /// <summary>Hours before FromTime after which RSVPs close.</summary>
        public int RsvpDeadlineHours { get; set; }
        /// <summary>Mind, Body or Spirit.</summary>
        public string ActivityType { get; set; }
    }

    public class MessageModule
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }

    public class AppVersion
    {
        public string Name { get; set; }
        public List<string> Version { get; set; } = new();
        public string LastUpdate { get; set; }
    }

    public class Session
    {
        public string Token { get; set; }
        public int UserId { get; set; }
        public string DeviceId { get; set; }
        public DateTime Issued { get; set; }
    }

    public class UserConsentRecord
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public bool? TermsOfServiceFlag { get; set; }
        public bool? DataPrivacyFlag { get; set; }
    }

    public class MobileToken
    {
        public int UserId { get; set; }
        public string DeviceType { get; set; }
        public string Token { get; set; }
        public bool IsActive { get; set; }
    }

    public class ErrorReport
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public string To { get; set; }
        public string Cc { get; set; }
        public string Bcc { get; set; }
        public DateTime Time { get; set; }
    }

    public class PasswordReset
    {
        public int UserId { get; set; }
        public string Email { get; set; }
        public DateTime Time { get; set; }
    }
}
