/*
 * Tests drive the app on a simulated Phone against the stub server's seed: each logs in through
 * Steps, opens a menu item, then issues text commands ("tap …", "type field value", "OK") and
 * checks the rendered screen text, dialogs, toasts and phone calendar. The tests cover the
 * upcoming list and its paging, activity detail, RSVP forms and their limits, the attended list,
 * the calendars and the MBS report chart. Controls are reached by the [n] references printed in
 * the render, which Ref reads, so the test tracks the screen layout rather than control names.
 * Commands run in order, and each depends on the page the previous one left open.
 */
using System.Text.RegularExpressions;
using DeviceHost;
using GallaVik.Pages;
using GallaVik.Pages.Sunrise;
using SmileServer;
using Xunit;

namespace GallaVik.Tests
{
    // Upcoming and attended activities, activity detail, RSVP, calendars, MBS report.
    public class ActivitiesTests
    {
        /// <summary>
        /// Logs in and taps the named menu item; passing a server address lets several phones post
        /// to one host, which the full-activity test needs.
        /// </summary>
        static Phone Open(string community, string user, string password, string menuItem, string server = null) =>
            Steps.LogIn(community, user, password, server).Run("menu", "tap " + menuItem);

        // The [n] of the first line at or after the one showing `text` that shows `what` (e.g. that row's RSVP button).
        static string Ref(Phone phone, string text, string what)
        {
            // Splits the render into lines so that the search can start at the row that shows
            // `text`.
            var lines = phone.Render().Split('\n');
            // SkipWhile keeps the `text` line itself, so `what` may sit on that same line; First
            // throws if no later line shows `what`.
            var line = lines.SkipWhile(l => !l.Contains(text)).First(l => l.Contains(what));
            // Takes the digits of the first bracketed number on that line, e.g. "[7] Afternoon Tea
            // [RSVP]" gives "7"; "[RSVP]" has no digits, so it never matches.
            return Regex.Match(line, @"\[(\d+)\]").Groups[1].Value;
        }

        /// <summary>
        /// Builds the command for the first RSVP button at or below the activity's row, e.g. "tap
        /// 7".
        /// </summary>
        static string Rsvp(Phone phone, string activity) => "tap " + Ref(phone, activity, "[RSVP]");

        /// <summary>
        /// Formats today's date moved by `days` as yyyy-MM-dd, then a space and the given time,
        /// matching the phone calendar's start and end text.
        /// </summary>
        static string Day(int days, string time) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd ") + time;

        [Fact]
        public void Upcoming_shows_the_first_week_then_the_next_weeks_when_the_end_of_the_list_appears_and_pull_starts_again()
        {
            using var phone = Open(Steps.Maple, "resident@maplegrove.example", "Resident#2024", "Activities");
            var firstWeek = phone.Render();
            Assert.IsType<UpComingEventsPage>(phone.Current);
            Assert.Contains("Afternoon Tea Social", firstWeek);
            Assert.Contains("Sunday Chapel", firstWeek);
            Assert.DoesNotContain("Garden Walk", firstWeek);          // 13 days ahead
            // The Garden Walk row is expected only after a pump, not on the first render.
            phone.Pump();
            Assert.Contains("Garden Walk", phone.Render());
            Assert.DoesNotContain("Book Club", phone.Render());        // another division's
            phone.Pump();
            // Starting a refresh by hand stands for pulling the list down; the list must fall back
            // to the first week, and a later pump must bring the next weeks back.
            phone.Current.FindByName<ListView>("ListViewUpcoming").BeginRefresh();   // pull down: the first week again
            phone.Pump();
            Assert.DoesNotContain("Garden Walk", phone.Render());
            phone.Pump();
            Assert.Contains("Garden Walk", phone.Render());
        }

        [Fact]
        public void Activity_detail_adds_the_event_to_the_phone_calendar()
        {
            using var phone = Open(Steps.Sunrise, "family@sunriseoaks.example", "Family#2024", "Activities")
                .Run("tap Community Concert");
            Assert.IsType<UpcomingActivityDetail>(phone.Current);
            Assert.Contains("Main Hall", phone.Render());
            // Close leaves the detail; the calendar entry must already be stored by then.
            phone.Run("tap addToCalendar", "tap Close");
            // Calendar entries read title | start - end | location | description; Single also
            // fails if the tap added more than one.
            Assert.Equal($"Community Concert | {Day(3, "18:30")} - {Day(3, "20:00")} | Main Hall | A string quartet visits; seats are limited.",
                Assert.Single(phone.Calendar));
        }

        [Fact]
        public void Family_rsvp_is_shown_again_on_reopening_and_can_be_deleted()
        {
            using var phone = Open(Steps.Maple, "family@maplegrove.example", "Family#2024", "Activities");
            // Fills every field of the family RSVP form, so that reopening can check each stored
            // value.
            phone.Run(Rsvp(phone, "Community Concert"), "type txt_name Laura", "type NoPerson 2", "type txt_PhoneNumber 555",
                "type txtMessageToCommunity See you there", "tap btn_submit");
            Assert.Contains(AppResource.RsvpSuccessful, phone.Dialog);
            phone.Run("OK");
            Assert.IsType<UpComingEventsPage>(phone.Current);

            phone.Run(Rsvp(phone, "Community Concert"));
            var form = phone.Render();
            Assert.Contains("\"Laura\"", form);
            // The phone number reads back as "555-", which is how the form shows what was typed.
            Assert.Contains("\"555-\"", form);
            Assert.Contains("\"See you there\"", form);
            Assert.Contains($"[{AppResource.Update}]", form);
            phone.Run("tap btn_Delete");
            Assert.Contains(AppResource.RSVPDeleted, phone.Dialog);
            // After deleting, reopening must show an empty form with no Delete button, so no RSVP
            // is left for that occurrence.
            phone.Run("OK").Run(Rsvp(phone, "Community Concert"));
            Assert.Contains("#txt_name: \"\"", phone.Render());
            Assert.DoesNotContain("btn_Delete", phone.Render());
        }

        [Fact]
        public void Sunrise_family_rsvp_past_the_limit_is_refused_and_one_within_it_is_kept()
        {
            using var phone = Open(Steps.Sunrise, "family@sunriseoaks.example", "Family#2024", "Activities");
            phone.Run(Rsvp(phone, "Community Concert"));
            Assert.IsType<SunriseRsvpDetailPopup>(phone.Current);
            phone.Run("type txt_name Nina", "type NoPerson 4", "tap btn_submit");
            // The seed leaves 3 places on this occurrence, so asking for 4 is refused with the
            // count left.
            Assert.Contains("Only 3 place(s) left for Community Concert.", phone.Dialog);
            phone.Run("OK").Run(Rsvp(phone, "Community Concert"));
            // The refused request was not stored: the reopened form shows no attendee count.
            Assert.Contains("#NoPerson: \"\"", phone.Render());
            // Asking for 3 exactly fills the places that are left, and it is accepted.
            phone.Run("type txt_name Nina", "type NoPerson 3", "tap btn_submit");
            Assert.Contains(AppResource.RsvpSuccessful, phone.Dialog);
            phone.Run("OK").Run(Rsvp(phone, "Community Concert"));
            Assert.Contains("#NoPerson: \"3\"", phone.Render());
            Assert.Contains($"[{AppResource.Update}]", phone.Render());
        }

        [Fact]
        public void When_residents_have_filled_an_activity_the_family_limit_check_refuses_it()
        {
            // One server shared by four phones, so the three resident RSVPs and the family check
            // all see the same Rsvps list.
            using var server = SmileServerHost.Start();
            foreach (var resident in new[] { "resident", "evelyn", "irene" })   // three places
            {
                using var phone = Open(Steps.Sunrise, resident + "@sunriseoaks.example", "Resident#2024", "Activities", server.BaseAddress());
                // A resident RSVP is a Yes/No confirmation with no form; each accepted one takes
                // one of the three places.
                phone.Run(Rsvp(phone, "Community Concert")).Run("tap Yes");
                Assert.Contains(AppResource.RsvpSuccessful, phone.Dialog);
            }
            using var family = Open(Steps.Sunrise, "family@sunriseoaks.example", "Family#2024", "Activities", server.BaseAddress());
            // With no places left, the family is stopped when opening the RSVP, before any form;
            // OK returns to the list.
            family.Run(Rsvp(family, "Community Concert"));
            Assert.Contains("Community Concert is full (3 places).", family.Dialog);
            family.Run("OK");
            Assert.IsType<UpComingEventsPage>(family.Current);
        }

        [Fact]
        public void Rsvp_needs_a_name_and_the_number_of_attendees()
        {
            using var phone = Open(Steps.Maple, "family@maplegrove.example", "Family#2024", "Activities");
            phone.Run(Rsvp(phone, "Morning Stretch"), "tap btn_submit");
            // The two error spans differ only by the space after "color:", which is how the test
            // tells the name error from the count error.
            var error = $"<span style='color:red;'>{AppResource.RequireValidation}</span>";
            var countError = $"<span style='color: red;'>{AppResource.RequireValidation}</span>";
            Assert.Contains(error, phone.Render());
            Assert.Contains(countError, phone.Render());
            // With only the name given, the count error stays, no dialog appears and the popup
            // stays open.
            phone.Run("type txt_name Laura", "tap btn_submit");
            Assert.DoesNotContain(error, phone.Render());
            Assert.Contains(countError, phone.Render());
            Assert.Null(phone.Dialog);
            Assert.IsType<RsvpDetailPopup>(phone.Current);
        }

        [Fact]
        public void Attended_lists_the_last_week_newest_first_and_opens_the_detail()
        {
            using var phone = Open(Steps.Maple, "family@maplegrove.example", "Family#2024", "Activities").Run("tap Attended");
            Assert.IsType<AttendedActivities>(phone.Current);
            var screen = phone.Render();
            // The newer Chair Yoga (1 day ago) must render above Meditation Hour (5 days ago); the
            // screen is passed as the failure message.
            Assert.True(screen.IndexOf("Chair Yoga") < screen.IndexOf("Meditation Hour"), screen);   // 1 and 5 days ago
            // AttendedCheckIns leaves out check-ins marked CancelCheckin, so this activity must
            // not be listed.
            Assert.DoesNotContain("Movie Night", screen);       // check-in cancelled
            Assert.DoesNotContain("Memory Lane Quiz", screen);  // 10 days ago
            phone.Run("tap Chair Yoga");
            Assert.IsType<AttendedActivitiesDetails>(phone.Current);
            Assert.Contains("Activity Room", phone.Render());
        }

        [Fact]
        public void Calendar_lists_the_month_with_descriptions_and_the_activity_types()
        {
            using var phone = Open(Steps.Maple, "resident@maplegrove.example", "Resident#2024", "Calendar");
            Assert.IsType<Calender>(phone.Current);
            Assert.Contains("Garden Walk", phone.Render());
            phone.Run("tap Morning Stretch");
            Assert.IsType<CalendarItemDescriptionPage>(phone.Current);
            Assert.Contains("Gentle chair exercises to start the day.", phone.Render());
            // Close returns to the month view, where the legend section opens the type
            // descriptions.
            phone.Run("tap Close", "tap legendsSection");
            Assert.IsType<CalendarLegendDescriptionPage>(phone.Current);
            var legend = phone.Render();
            Assert.Contains("Spirit", legend);
            Assert.Contains("Body", legend);
            // The legend only lists types that occur among the division's activities for the
            // month.
            Assert.DoesNotContain("Mind", legend);   // no Mind activity in the resident's division this month
        }

        [Fact]
        public void Sunrise_resident_rsvp_shows_in_my_calendar_and_is_cancelled_there()
        {
            using var phone = Open(Steps.Sunrise, "resident@sunriseoaks.example", "Resident#2024", "Activities");
            phone.Run(Rsvp(phone, "Community Concert"));
            Assert.IsType<ResidentRSVPPopup>(phone.Current);
            phone.Run("tap Yes");
            Assert.Contains(AppResource.RsvpSuccessful, phone.Dialog);
            phone.Run("OK", "menu", "tap My Calendar");
            Assert.IsType<MyCalendar>(phone.Current);
            Assert.Contains("Community Concert", phone.Render());
            // Taps the first image button at or below the Main Hall row, which asks to cancel that
            // RSVP.
            phone.Run("tap " + Ref(phone, "Main Hall", "(image"));
            Assert.Contains(AppResource.WantToCancelRSVP, phone.Dialog);
            phone.Run("Yes");
            Assert.Contains(AppResource.RSVPDeleted, phone.Toasts);
            Assert.DoesNotContain("Community Concert", phone.Render());
        }

        [Fact]
        public void Mbs_report_shows_the_shares_of_the_attended_activities()
        {
            using var phone = Open(Steps.Maple, "resident@maplegrove.example", "Resident#2024", "MBS Report");
            var page = Assert.IsType<MBSReport>(phone.Current);
            // The chart is HTML in the single WebView inside chartWrapper; Single fails if there
            // is none or more than one.
            var html = ((HtmlWebViewSource)page.FindByName<StackLayout>("chartWrapper").Children.OfType<WebView>().Single().Source).Html;
            // Seeded check-ins of Bernard Cole: 2 Mind, 1 Body, 2 Spirit.
            Assert.Contains($"{AppResource.Mind}: 40% (2)", html);
            // Five check-ins in all: 2 of 5 gives 40% for Mind and for Spirit, and 1 of 5 gives
            // 20% for Body.
            Assert.Contains($"{AppResource.Spirit}: 40% (2)", html);
            Assert.Contains($"{AppResource.Body}: 20% (1)", html);
            Assert.Contains("flex: 1; background: #7CB342;", html);
            Assert.DoesNotContain("[V3]", html);
        }
    }
}
