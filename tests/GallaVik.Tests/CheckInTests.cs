/*
 * Drives the app end to end on simulated phones against a SmileServerHost that each test starts
 * and disposes. Script commands tap, toggle, pick and type, and the tests assert on the rendered
 * screen text, the open dialog and the current page type. Admin check-in and RSVP pages are
 * reached from the Calendar, and controls are addressed by the bracketed reference numbers the
 * render prints, which Ref looks up. Some tests then log in on a second phone as a resident
 * against the same server to see the admin's change from the other side.
 */
using System.Text.RegularExpressions;
using DeviceHost;
using GallaVik.Pages;
using GallaVik.Pages.Admin;
using SmileServer;
using Xunit;

namespace GallaVik.Tests
{
    // Admin check-in and admin RSVP, reached from the Calendar; the residents' side on a second phone
    // against the same server.
    public class CheckInTests
    {
        /// <summary>
        /// Takes the server first and passes it to Steps.LogIn in last place.
        /// </summary>
        static Phone LogIn(string server, string community, string user, string password) =>
            Steps.LogIn(community, user, password, server);

        /// <summary>
        /// Every Maple Grove test here starts from this admin Calendar; Sunrise tests log in inline
        /// instead.
        /// </summary>
        static Phone MapleAdminCalendar(string server) =>
            LogIn(server, Steps.Maple, "admin@maplegrove.example", "Admin#2024").Run("menu", "tap Calendar");

        // The [number] of the first line from just above `anchor` on that contains `marker`.
        static string Ref(Phone phone, string anchor, string marker)
        {
            var lines = phone.Render().Split('\n');
            // An anchor missing from the screen fails with a readable message instead of an index
            // error further down.
            var at = Array.FindIndex(lines, l => l.Contains(anchor));
            Assert.True(at >= 0, anchor + " is not on the screen");
            var line = lines.Skip(Math.Max(at - 1, 0)).First(l => l.Contains(marker));
            // Returns the digits of the first [n] on the found line, or an empty string if that
            // line has none.
            return Regex.Match(line, @"\[(\d+)\]").Groups[1].Value;
        }

        /// <summary>
        /// Name and level go into the pattern unescaped, so they are read as regex. A match looks
        /// like "[x] #chkUser  Alice Martin  [12] picker #engagementPicker: Active".
        /// </summary>
        static void AssertTicked(Phone phone, string name, string level) =>
            Assert.Matches(@"\[x\] #chkUser\s+" + name + @"\s+\[\d+\] picker #engagementPicker: " + level, phone.Render());

        [Fact]
        public void Admin_checks_in_two_residents_reopens_them_and_the_resident_has_attended()
        {
            using var server = SmileServerHost.Start();
            var url = server.BaseAddress();
            using (var admin = MapleAdminCalendar(url))
            {
                admin.Run("tap " + Ref(admin, "Afternoon Tea Social", "Check-In"));
                Assert.IsType<AdminCheckinPage>(admin.Current);
                // Alice is ticked by tapping her name. Bernard is only given the Passive level,
                // yet the dialog counts 2 and he reopens ticked, so setting a level ticks the
                // resident as well.
                admin.Run("tap Alice Martin", $"pick {Ref(admin, "Bernard Cole", "picker")} Passive",
                    "type txtComments Lively group", "tap btnCheckin");
                Assert.Contains("2 resident(s) checked in", admin.Dialog);
                admin.Run("OK");
                // A successful check-in closes the page and returns to the Calendar.
                Assert.IsType<Calender>(admin.Current);

                // The checked image beside the activity reopens the saved check-in. Alice, who was
                // never given a level, shows the default Active.
                admin.Run("tap " + Ref(admin, "Afternoon Tea Social", "(image checked)"));
                Assert.Contains("#txtComments: \"Lively group\"", admin.Render());
                AssertTicked(admin, "Alice Martin", "Active");
                AssertTicked(admin, "Bernard Cole", "Passive");
            }
            // A second phone logs in as a resident against the same server, proving the admin's
            // check-in was stored there and not only on the admin's page.
            using var resident = LogIn(url, Steps.Maple, "resident@maplegrove.example", "Resident#2024")
                .Run("menu", "tap Activities", "tap Attended");
            Assert.IsType<AttendedActivities>(resident.Current);
            Assert.Contains("Afternoon Tea Social", resident.Render());
        }

        [Fact]
        public void Check_in_needs_a_resident_or_a_flag_and_shows_the_servers_refusal()
        {
            using var server = SmileServerHost.Start();
            using var admin = MapleAdminCalendar(server.BaseAddress());
            // Pressing Check-In with nobody ticked and no flag set is refused on the page, before
            // anything is sent.
            admin.Run("tap " + Ref(admin, "Afternoon Tea Social", "Check-In"), "tap btnCheckin");
            Assert.Contains(AppResource.SelectResidentToCheckin, admin.Dialog);

            // Canceled alone is enough; the occurrence then shows as cancelled and reopens with the box ticked.
            admin.Run("OK", "toggle chkCancel", "tap btnCheckin");
            Assert.Contains("marked as cancelled", admin.Dialog);
            admin.Run("OK").Run("tap " + Ref(admin, "Afternoon Tea Social", "(image greyError)"));
            Assert.Contains("[x] #chkCancel", admin.Render());

            // Tomorrow's activity: the server's ErrorMessage is shown and the page stays.
            admin.Run("back").Run("tap " + Ref(admin, "Morning Stretch", "Check-In"), "tap Alice Martin", "tap btnCheckin");
            Assert.Contains("Check-in opens on the day", admin.Dialog);
            admin.Run("OK");
            Assert.IsType<AdminCheckinPage>(admin.Current);
        }

        [Fact]
        public void Participant_All_row_ticks_and_clears_its_division_and_checks_them_in()
        {
            using var server = SmileServerHost.Start();
            using var admin = MapleAdminCalendar(server.BaseAddress());
            // A page opened before keeps no hold on the participant rows of the next one.
            admin.Run("tap " + Ref(admin, "Afternoon Tea Social", "Check-In"), "back");
            // Chair Yoga's saved check-in is reopened, then ParticipantResidentWrapper is tapped
            // so the division rows appear.
            admin.Run("tap " + Ref(admin, "Chair Yoga", "(image checked)"), "tap ParticipantResidentWrapper");
            // The first chkUser after the Memory Care heading is that division's All box.
            var all = Ref(admin, "Memory Care", "chkUser");
            // Toggling All ticks each resident of the division at the default Active level, and
            // toggling again clears them.
            admin.Run("toggle " + all);
            AssertTicked(admin, "Clara Nguyen", "Active");
            admin.Run("toggle " + all);
            Assert.Matches(@"\[ \] #chkUser\s+Clara Nguyen", admin.Render());
            // The third toggle ticks the division again before sending, and the server counts 4
            // residents for Chair Yoga.
            admin.Run("toggle " + all, "tap btnCheckin");
            Assert.Contains("4 resident(s) checked in to Chair Yoga", admin.Dialog);
        }

        [Fact]
        public void Sunrise_admin_rsvps_a_resident_who_then_sees_it_in_my_calendar()
        {
            using var server = SmileServerHost.Start();
            var url = server.BaseAddress();
            using (var admin = LogIn(url, Steps.Sunrise, "admin@sunriseoaks.example", "Admin#2024").Run("menu", "tap Calendar"))
            {
                // On Sunrise Oaks the Calendar row offers RSVP, which opens AdminRsvpPage.
                admin.Run("tap " + Ref(admin, "Morning Stretch", "RSVP"));
                Assert.IsType<AdminRsvpPage>(admin.Current);
                admin.Run("toggle " + Ref(admin, "Evelyn Hart", "chkUser"), "tap btnRsvp");
                Assert.Contains("RSVP saved for 1 resident(s)", admin.Dialog);
                admin.Run("OK");
                // As with check-in, a saved RSVP returns to the Calendar.
                Assert.IsType<Calender>(admin.Current);
            }
            // Evelyn's own login shows the activity in My Calendar, so the admin's RSVP was stored
            // on the server for her.
            using var evelyn = LogIn(url, Steps.Sunrise, "evelyn@sunriseoaks.example", "Resident#2024").Run("menu", "tap My Calendar");
            Assert.Contains("Morning Stretch", evelyn.Render());
        }

        [Fact]
        public void Rsvp_for_all_leaves_out_a_resident_unticked_afterwards()
        {
            using var server = SmileServerHost.Start();
            using var admin = LogIn(server.BaseAddress(), Steps.Sunrise, "admin@sunriseoaks.example", "Admin#2024").Run("menu", "tap Calendar");
            // chkAll ticks every resident. Unticking Frank then leaves two, which is the count the
            // server reports.
            admin.Run("tap " + Ref(admin, "Morning Stretch", "RSVP"), "toggle chkAll");
            admin.Run("toggle " + Ref(admin, "Frank Moreau", "chkUser"), "tap btnRsvp");
            Assert.Contains("RSVP saved for 2 resident(s)", admin.Dialog);
        }

        [Fact]
        public void Rsvp_needs_a_resident_not_already_rsvped()
        {
            using var server = SmileServerHost.Start();
            using var admin = LogIn(server.BaseAddress(), Steps.Sunrise, "admin@sunriseoaks.example", "Admin#2024").Run("menu", "tap Calendar");
            admin.Run("tap " + Ref(admin, "Morning Stretch", "RSVP"), "tap btnRsvp");
            Assert.Contains(AppResource.SelectResidentToRsvp, admin.Dialog);
            // The first OK dismisses the warning. The second dismisses the RSVP-saved message for
            // Evelyn, after which the app is back on the Calendar.
            admin.Run("OK").Run("toggle " + Ref(admin, "Evelyn Hart", "chkUser"), "tap btnRsvp", "OK");

            // Reopened, Evelyn is ticked as already RSVPed; she is dropped before sending, leaving nobody.
            admin.Run("tap " + Ref(admin, "Morning Stretch", "RSVP"));
            Assert.Matches(@"\[x\] #chkUser\s+Evelyn Hart", admin.Render());
            // Residents already RSVPed are dropped from the request. With only Evelyn ticked
            // nobody is left, so the same warning appears as for an empty list.
            admin.Run("tap btnRsvp");
            Assert.Contains(AppResource.SelectResidentToRsvp, admin.Dialog);
        }
    }
}
