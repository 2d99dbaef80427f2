/*
 * Runs the resident-service screens end to end: each test logs in on a simulated phone as a Maple
 * Grove or Sunrise Oaks role and opens a feature from the menu. The tests assert on rendered text,
 * dialogs, toasts, page types and WebView sources. Resident chooses the community's resident
 * account, RefAfter finds a control's reference number below some text, and Web returns the page's
 * single WebView source as an exact type. Edits are saved, then the page is left and reopened to
 * show the change came back from the server. Role and community differences are covered: staff get
 * no update button, Sunrise deletes maintenance requests differently and hides the crossword, and
 * sites without a link show an alert.
 */
using System.Text.RegularExpressions;
using GallaVik.Pages;
using GallaVik.Pages.Sunrise;
using DeviceHost;
using Xunit;

namespace GallaVik.Tests
{
    // Life story, maintenance, newsletters and menus, games, virtual tour, calendar event and review link: from the menu, as the role.
    public class ResidentServicesTests
    {
        /// <summary>
        /// Any value other than Steps.Maple logs in to Sunrise Oaks.
        /// </summary>
        static Phone Resident(string community) => community == Steps.Maple
            ? Steps.LogIn(Steps.Maple, "resident@maplegrove.example", "Resident#2024")
            : Steps.LogIn(Steps.Sunrise, "resident@sunriseoaks.example", "Resident#2024");

        // The [number] of the first `kind` printed after the line holding `text` (e.g. the editor under a question).
        static string RefAfter(Phone phone, string text, string kind)
        {
            var screen = phone.Render();
            // Ordinal search for the first occurrence. A miss fails with the whole screen in the
            // message, so the layout can be seen.
            var at = screen.IndexOf(text, StringComparison.Ordinal);
            Assert.True(at >= 0, text + " not on the screen:\n" + screen);
            // Searches only from the found text onward. kind is escaped, so "(image delete"
            // matches its parenthesis literally. Returns an empty string when no "[n] kind"
            // follows.
            return Regex.Match(screen[at..], @"\[(\d+)\] " + Regex.Escape(kind)).Groups[1].Value;
        }

        /// <summary>
        /// Single requires exactly one WebView under the current page. IsType passes only for
        /// exactly T, such as UrlWebViewSource for a hosted page or HtmlWebViewSource for generated
        /// HTML.
        /// </summary>
        static T Web<T>(Phone phone) where T : WebViewSource =>
            Assert.IsType<T>(((IVisualTreeElement)phone.Current).GetVisualTreeDescendants().OfType<WebView>().Single().Source);

        [Fact]
        public void Resident_edits_the_life_story_and_sees_it_after_reopening()
        {
            using var phone = Resident(Steps.Maple).Run("menu", "tap Life Story");
            Assert.IsType<ResidentBio>(phone.Current);
            Assert.Contains("Born in Leeds", phone.Render());
            // Types into the editor printed under that question, then saves with Update Profile.
            phone.Run("type " + RefAfter(phone, "Tell us about your parents", "editor") + " Two brothers, Tom and Alf.", "tap Update Profile");
            Assert.Contains(AppResource.LifeStoryUpdated, phone.Dialog);
            // Going to Activities and back reopens the life story, which shows the saved answer.
            phone.Run("OK", "menu", "tap Activities", "menu", "tap Life Story");
            Assert.Contains("Two brothers, Tom and Alf.", phone.Render());
        }

        [Fact]
        public void Sunrise_admin_finds_a_resident_and_edits_their_life_story()
        {
            using var phone = Steps.LogIn(Steps.Sunrise, "admin@sunriseoaks.example", "Admin#2024").Run("menu", "tap Life Story");
            // For the Sunrise admin Life Story opens a master page, with Evelyn Hart, the first
            // resident, shown as the detail.
            Assert.IsType<LifestoryMasterPage>(phone.Window.Page);
            Assert.Equal("Evelyn Hart", phone.Current.Title);
            // Reference 4 is the resident search, and "fra" filters Evelyn out.
            phone.Run("menu", "type 4 fra");
            Assert.DoesNotContain("Evelyn Hart", phone.Render());
            phone.Run("tap Frank Moreau");
            phone.Run("type " + RefAfter(phone, "Favourite music", "editor") + " Jazz and old westerns", "tap Update Profile", "OK");
            // Clearing the search and switching to Evelyn and back reloads Frank's story, which
            // still holds the saved answer.
            phone.Run("menu", "type 4", "tap Evelyn Hart", "menu", "tap Frank Moreau");
            Assert.Equal("Frank Moreau", phone.Current.Title);
            Assert.Contains("Jazz and old westerns", phone.Render());
        }

        [Fact]
        public void Staff_read_the_life_story_without_the_update_button()
        {
            using var phone = Steps.LogIn(Steps.Maple, "staff@maplegrove.example", "Staff#2024").Run("menu", "tap Life Story");
            Assert.IsType<ResidentBio>(phone.Current);
            Assert.Contains("Early Life", phone.Render());
            // Staff can read the story, but no Update text is rendered anywhere on it.
            Assert.DoesNotContain(AppResource.Update, phone.Render());
        }

        [Fact]
        public void Resident_adds_updates_and_deletes_a_maintenance_request()
        {
            using var phone = Resident(Steps.Maple).Run("menu", "tap Maintenance", "tap Tap To Add",
                "pick Locationissue Kitchenette", "pick issueDesc Broken furniture", "type txtComments The wardrobe door is loose.", "tap Submit");
            Assert.Contains(AppResource.MaintenanceRequestSaved, phone.Dialog);
            phone.Run("OK");
            Assert.IsType<MaintainaceList>(phone.Current);
            Assert.Contains("Broken furniture in Kitchenette", phone.Render());

            // Tapping the row opens the request for editing. Changing the location alone retitles
            // the row.
            phone.Run("tap Broken furniture in Kitchenette", "pick Locationissue Hallway", "tap Update Profile");
            Assert.Contains(AppResource.MaintenanceRequestUpdated, phone.Dialog);
            phone.Run("OK");
            Assert.Contains("Broken furniture in Hallway", phone.Render());

            // The delete image printed after that row, confirmed with the Delete choice.
            phone.Run("tap " + RefAfter(phone, "Broken furniture in Hallway", "(image delete"), AppResource.Delete);
            Assert.Contains(AppResource.RequestDeleteSuccess, phone.Dialog);
            phone.Run("OK");
            var screen = phone.Render();
            Assert.DoesNotContain("Broken furniture", screen);
            // Another existing request stays listed, so only the chosen one was removed.
            Assert.Contains("The reading lamp flickers.", screen);
        }

        [Fact]
        public void Maintenance_form_asks_for_the_location_then_the_description()
        {
            using var phone = Resident(Steps.Maple).Run("menu", "tap Maintenance", "tap Tap To Add", "tap Submit");
            Assert.Contains(AppResource.LocationIssue, phone.Dialog);
            // Once any location is picked, the next missing field reported is the description, and
            // the form stays open.
            phone.Run("OK", "pick Locationissue 0", "tap Submit");
            Assert.Contains(AppResource.DescriptionIssue, phone.Dialog);
            phone.Run("OK");
            Assert.IsType<SmileMaintenance>(phone.Current);
        }

        // Sunrise deletes by POST [id]; a request the community accepted stays.
        [Fact]
        public void Sunrise_resident_cannot_delete_an_accepted_request_but_can_delete_a_new_one()
        {
            using var phone = Resident(Steps.Sunrise).Run("menu", "tap Maintenance");
            // This request was accepted, so deleting it is refused.
            phone.Run("tap " + RefAfter(phone, "Too hot or too cold in Kitchenette", "(image delete"), AppResource.Delete);
            Assert.Contains(AppResource.CannotDeleteRequest, phone.Dialog);
            phone.Run("OK", "tap Tap To Add", "pick Locationissue Bathroom", "pick issueDesc Other issue", "tap Submit", "OK");
            // A request created just now can be deleted on Sunrise.
            phone.Run("tap " + RefAfter(phone, "Other issue in Bathroom", "(image delete"), AppResource.Delete);
            Assert.Contains(AppResource.RequestDeleteSuccess, phone.Dialog);
            phone.Run("OK");
            var screen = phone.Render();
            Assert.DoesNotContain("Other issue in Bathroom", screen);
            Assert.Contains("Too hot or too cold in Kitchenette", screen);
        }

        [Fact]
        public void Newsletters_list_search_and_download()
        {
            using var phone = Resident(Steps.Maple).Run("menu", "tap Newsletter");
            Assert.IsType<NewsLettersEventPage>(phone.Current);
            Assert.Contains("Maple Grove News - January", phone.Render());
            Assert.DoesNotContain("Memory Care Family Letter", phone.Render());   // another division's
            // "march" matches nothing from Maple Grove News.
            phone.Run("type txtSearchBar march");
            Assert.DoesNotContain("Maple Grove News", phone.Render());
            // Searching "JANUARY 2025" still finds the January issue, so the search ignores case.
            // The sleep lets the download finish, and exactly one PDF then sits in the phone's
            // Download folder.
            phone.Run("type txtSearchBar JANUARY 2025", "tap Maple Grove News - January", "sleep 10500");
            Assert.Contains(phone.Toasts, t => t.StartsWith(AppResource.FileDownloadSuccess));
            Assert.Single(Directory.GetFiles(Path.Combine(phone.Folder, "Download"), "*.pdf"));
        }

        [Fact]
        public void Menus_list_search_and_download()
        {
            // Reference 4 is the menu search, filtered to dining menus before one is tapped to
            // download.
            using var phone = Resident(Steps.Maple).Run("menu", "tap Menu", "type 4 dining");
            Assert.IsType<MenuItemEventPage>(phone.Current);
            phone.Run("tap Dining Menu - Week of February 3", "sleep 10500");
            Assert.Contains(phone.Toasts, t => t.StartsWith(AppResource.FileDownloadSuccess));
        }

        [Fact]
        public void Bulletin_board_has_the_announcements_and_the_menus_as_tabs()
        {
            // On Sunrise the Bulletin Board opens on newsletters, and AppResource.Menu switches to
            // the menus tab.
            using var phone = Steps.LogIn(Steps.Sunrise, "admin@sunriseoaks.example", "Admin#2024").Run("menu", "tap " + AppResource.BulletinBoard);
            Assert.IsType<NewsLettersEventPage>(phone.Current);
            Assert.Contains("Sunrise Oaks Gazette - February", phone.Render());
            phone.Run("tap " + AppResource.Menu);
            Assert.IsType<MenuItemEventPage>(phone.Current);
            Assert.Contains("Independent Living Menu - February", phone.Render());
        }

        [Fact]
        public void Games_open_in_the_page_and_the_puzzle_uses_a_picture_of_the_resident()
        {
            using var phone = Resident(Steps.Maple).Run("menu", "tap Brain Games", "tap Sudoku");
            // Sudoku loads as a URL on the phone's own server.
            Assert.Equal(phone.ServerUrl + "/games/sudoku.html", Web<UrlWebViewSource>(phone).Url);
            // Leaving a game asks for confirmation, answered with ExitGame, before the jigsaw is
            // opened.
            phone.Run("back", AppResource.ExitGame, "tap " + AppResource.JigsawPuzzle);
            var html = Web<HtmlWebViewSource>(phone).Html;
            Assert.Contains("/c/maplegrove/resizeImage/", html);
            // The jigsaw page is generated HTML whose [imageSource] placeholder has been replaced
            // by a resized picture under this community's path.
            Assert.DoesNotContain("[imageSource]", html);
        }

        [Fact]
        public void Crossword_is_hidden_for_Sunrise_residents()
        {
            using var phone = Resident(Steps.Sunrise).Run("menu", "tap Brain Games");
            Assert.DoesNotContain(AppResource.CrosswordPuzzle, phone.Render());
            Assert.Contains(AppResource.Sudoku, phone.Render());
        }

        [Fact]
        public void Virtual_tour_lists_the_places_and_opens_street_view()
        {
            using var phone = Resident(Steps.Maple).Run("menu", "tap Virtual Tour");
            Assert.Contains("Golden Gate Bridge", phone.Render());
            phone.Run("tap Mount Rushmore");
            var html = Web<HtmlWebViewSource>(phone).Html;
            // The tapped place's coordinates and heading are written into the generated
            // street-view page.
            Assert.Contains("lat: 43.8791", html);
            Assert.Contains("heading: -30", html);
        }

        [Fact]
        public void Calendar_event_needs_title_and_description_then_goes_to_the_phone_calendar()
        {
            using var phone = Steps.LogIn(Steps.Maple, "admin@maplegrove.example", "Admin#2024").Run("menu", "tap " + AppResource.CalendarEvent, "type txt_title Family visit", "tap Save");
            // Save with only a title is refused until every field is filled.
            Assert.Contains(AppResource.AllFieldsRequired, phone.Dialog);
            phone.Run("OK", "type txt_descr Lunch with my daughter", "pick txt_EndDate 2026-12-24", "pick txt_EndTime 12:30", "tap Save");
            // Exactly one entry reaches the phone calendar, as title, end date and time, and
            // description.
            Assert.Equal("Family visit | 2026-12-24 12:30:00 |  Lunch with my daughter", Assert.Single(phone.Calendar));
        }

        [Fact]
        public void Review_link_opens_and_a_site_without_one_shows_the_alert()
        {
            using (var phone = Resident(Steps.Maple).Run("menu", "tap Review"))
            {
                Assert.IsType<smile_Review>(phone.Current);
                // Maple Grove has a review link, shown in the smile_Review WebView.
                Assert.Equal("https://reviews.example/maplegrove", Web<UrlWebViewSource>(phone).Url);
            }
            using (var phone = Resident(Steps.Sunrise).Run("menu", "tap Review"))
                Assert.Contains(AppResource.NoReviewLinkAvailable, phone.Dialog);
            using (var phone = Steps.LogIn(Steps.Sunrise, "family@sunriseoaks.example", "Family#2024").Run("menu", "tap Feedback"))
                Assert.Contains(AppResource.NoFeedBackLinkAvailable, phone.Dialog);
        }
    }
}
