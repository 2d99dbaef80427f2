/*
 * End-to-end tests for the admin and staff messaging pages. A simulated phone is driven with text
 * commands such as "menu", "tap", "type" and "toggle" against a Smile server started inside the
 * test. Each test starts its own server and logs several users in through On, one after another.
 * That way a message written in one user's session can be checked from another user's session on
 * the same data. The helpers chain: On logs in and returns the phone, Open opens the flyout and
 * taps an entry, and Send types into the empty editor found by EditorRef and taps the send icon.
 * AnotherPhone runs a phone in a separate DeviceHost process for the push test, and one staff
 * reply goes straight to the HTTP API.
 */
using System.Net.Http.Json;
using System.Text.Json;
using DeviceHost;
using GallaVik.Pages;
using GallaVik.Pages.Resident;
using GallaVik.Pages.Sunrise;
using Microsoft.AspNetCore.Builder;
using SmileServer;
using Xunit;

namespace GallaVik.Tests
{
    // Admin messaging (both kinds of site), moderation, the staff and resident directories.
    // Several people take part, so the server outlives their phones (one phone at a time).
    public class AdminMessagingTests
    {
        /// <summary>
        /// Logs in against the base address of the server this test started, not a server owned by
        /// the phone. Data written by one user therefore stays visible to users who log in later.
        /// </summary>
        static Phone On(WebApplication server, string community, string user, string password) =>
            Steps.LogIn(community, user, password, server.BaseAddress());

        /// <summary>
        /// Runs "menu" to open the flyout, then taps the entry by its visible label. It returns the
        /// same phone, so calls can be nested as in Send(Open(On(...), ...), ...).
        /// </summary>
        static Phone Open(Phone phone, string menu) => phone.Run("menu", "tap " + menu);

        // The conversation behind the flyout (the first resident opens by itself).
        static string Conversation(Phone phone) => phone.Run("menu").Render();

        /// <summary>
        /// The editor number is read from the screen before the typing command runs. The box must
        /// therefore be empty at that point. Because a send empties the box again, repeated Send
        /// calls keep finding it.
        /// </summary>
        static Phone Send(Phone phone, string text) => phone.Run("type " + EditorRef(phone) + " " + text, "tap send.png");

        /// <summary>
        /// Finds the first rendered line showing an empty editor with the "Type Message"
        /// placeholder and keeps the text before ']' without the '['. For example, "[7] editor:
        /// \"\"  (Type Message)" gives "7". First throws when no such line exists, for instance
        /// while the box still holds text.
        /// </summary>
        static string EditorRef(Phone phone) =>
            phone.Render().Split('\n').Select(l => l.Trim()).First(l => l.Contains("editor: \"\"  (Type Message)")).Split(']')[0].TrimStart('[');

        [Fact]
        public void Maple_admin_reads_a_family_message_answers_it_and_writes_to_all_ticked_residents()
        {
            // Disposing the server at the end of the test ends every session it held.
            using var server = SmileServerHost.Start();
            // The family writes first, so the admin meets an unread message when logging in
            // afterwards.
            Send(Open(On(server, Steps.Maple, "family@maplegrove.example", "Family#2024"), "Message Panel"), "Can Alice have visitors on Sunday?");

            var admin = Open(On(server, Steps.Maple, "admin@maplegrove.example", "Admin#2024"), "Message Panel");
            // The admin page replaces the window's root page rather than being pushed, so the
            // check is on Window.Page.
            Assert.IsType<ResidentDirectoryMasterPageForAdmin>(admin.Window.Page);
            // "(1)" counts the one unread message just sent by the family.
            Assert.Contains("Alice Martin (1)", admin.Render());
            // Entry 4 is the directory's search box: a query that does not match hides the
            // resident. The empty query typed next shows the full list again.
            Assert.DoesNotContain("Alice Martin", admin.Run("type 4 bern").Render());
            admin.Run("type 4 ");
            // Opening the flyout shows the conversation of the first resident, which the page
            // opens on its own.
            Assert.Contains("Can Alice have visitors on Sunday?", Conversation(admin));
            Send(admin, "Yes, from 2pm");

            // "toggle 6" ticks a resident by screen number, and "Send Message" then opens a
            // compose page titled with AppResource.SmileMessaging, used for writing to every
            // ticked resident.
            admin.Run("menu", "toggle 6", "tap Send Message");
            Assert.Equal(AppResource.SmileMessaging, admin.Current.Title);
            Send(admin, "Garden party on Friday");
            // The toast is the only sign on the admin's screen that the message to the ticked
            // residents went out.
            Assert.Contains("Message sent successfully.", admin.Toasts);

            // The family logs in again on the same server and must see both the direct answer and
            // the message sent to the ticked residents.
            var family = Open(On(server, Steps.Maple, "family@maplegrove.example", "Family#2024"), "Message Panel").Render();
            Assert.Contains("Yes, from 2pm", family);
            Assert.Contains("Garden party on Friday", family);
        }

        // A second person's phone runs as its own process (one app per process), on the commands given.
        static string AnotherPhone(WebApplication server, params string[] commands)
        {
            // Each call gets its own fresh folder under the temp directory, and "--reset" is
            // passed too, so the second phone starts without any saved login or preferences.
            var folder = Path.Combine(Path.GetTempPath(), "gallavik-tests", Guid.NewGuid().ToString("N"));
            // Starts DeviceHost.dll from the test output folder through "dotnet" and points it at
            // this test's server address.
            var start = new System.Diagnostics.ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "DeviceHost.dll"), "--reset", "--folder", folder, "--server", server.BaseAddress()])
            { RedirectStandardInput = true, RedirectStandardOutput = true };
            using var process = System.Diagnostics.Process.Start(start);
            // All commands go in at once, one per line. Closing standard input tells the process
            // its input has ended so it can exit. Output is read to the end before WaitForExit, so
            // the child never blocks on a full output pipe.
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // (?m) makes ^ match at the start of every line. Any output line starting with "??" or
            // "!!" fails the test.
            Assert.DoesNotMatch(@"(?m)^(\?\?|!!)", output);
            return output;
        }

        [Fact]
        public void The_admins_answer_reaches_the_family_as_a_push_that_opens_the_messages()
        {
            using var server = SmileServerHost.Start();
            // The family phone stays logged in while the admin works from the other process, so
            // the push arrives on a live app.
            using var family = On(server, Steps.Maple, "family@maplegrove.example", "Family#2024");
            // In the other process, "type 6" targets the conversation's message editor by its
            // screen number.
            Assert.Contains("Message sent successfully.", AnotherPhone(server, "tap Select Provider", "tap Maple Grove", "type UserName admin@maplegrove.example",
                "type Password Admin#2024", "tap Login", "menu", "tap Message Panel", "menu", "type 6 Lunch is at noon", "tap send.png"));
            // Until polls the condition and returns false if it times out, so a push that never
            // arrives fails here.
            Assert.True(family.Until(() => family.Notification != null));
            Assert.Contains("(notification: Smile: You have a new message)", family.Render());
            // Tapping the notification must land on the family's Message page with the admin's
            // text.
            family.Run("notification");
            Assert.IsType<GallaVik.Pages.Message>(family.Current);
            Assert.Contains("Lunch is at noon", family.Render());
        }

        [Fact]
        public void Sunrise_resident_chat_lists_resident_users_and_the_staff_post_waits_for_approval()
        {
            using var server = SmileServerHost.Start();
            // The Sunrise staff user's "Resident Messages" entry opens the resident message master
            // page.
            var staff = Open(On(server, Steps.Sunrise, "staff@sunriseoaks.example", "Staff#2024"), "Resident Messages");
            Assert.IsType<SunriseAdminResidentMessageMasterPage>(staff.Window.Page);
            staff.Run("tap Frank Moreau");
            Send(staff, "Eye test at 10");
            // A staff post is held back until an admin approves it, and it is marked "Pending
            // approval" meanwhile.
            Assert.Contains("Pending approval", staff.Render());

            var admin = Open(On(server, Steps.Sunrise, "admin@sunriseoaks.example", "Admin#2024"), "Resident Messages");
            admin.Run("toggle 10", "toggle 13", "tap Send Message");   // Frank, then Irene below the button that appeared
            Send(admin, "Movie night at 7");
            admin.Run("menu", "tap Irene Dubois");
            // The message sent to both ticked residents shows up in each resident's conversation.
            Assert.Contains("Movie night at 7", admin.Render());
            admin.Run("menu", "tap Frank Moreau");
            var frank = admin.Render();
            Assert.Contains("Movie night at 7", frank);
            // The admin also sees the staff post that is still pending in the same thread.
            Assert.Contains("Eye test at 10", frank);
            // SendsOffline stops the server, so it can only be the last step of the test.
            Chat.SendsOffline(admin, server);
        }

        [Fact]
        public void Sunrise_family_chat_reads_and_answers_a_family()
        {
            using var server = SmileServerHost.Start();
            Send(Open(On(server, Steps.Sunrise, "family@sunriseoaks.example", "Family#2024"), "Message Panel"), "Is the hairdresser open Monday?");

            var admin = Open(On(server, Steps.Sunrise, "admin@sunriseoaks.example", "Admin#2024"), "Community Chat");
            Assert.IsType<SunriseAdminFamilyMessageMasterPage>(admin.Window.Page);
            Assert.Contains("Evelyn Hart (2)", Conversation(admin));   // the seeded question and this one
            Assert.Contains("Is the hairdresser open Monday?", admin.Render());
            Send(admin, "Yes, from 9am");
            // A new admin session reopens the chat. A title with no "(n)" proves the admin's
            // answer marked the thread read on the server.
            var again = Open(On(server, Steps.Sunrise, "admin@sunriseoaks.example", "Admin#2024"), "Community Chat");
            Assert.Equal("Evelyn Hart", again.Run("menu").Current.Title);   // read: no "(n)" any more

            // The family, logging in again, sees the admin's answer.
            Assert.Contains("Yes, from 9am", Open(On(server, Steps.Sunrise, "family@sunriseoaks.example", "Family#2024"), "Message Panel").Render());
        }

        [Fact]
        public void Admin_approves_edits_and_deletes_and_the_family_sees_each_change()
        {
            using var server = SmileServerHost.Start();
            var staff = Open(On(server, Steps.Maple, "staff@maplegrove.example", "Staff#2024"), "Message Panel");
            // Opens the first resident's conversation for the staff user. The rendered text it
            // returns is not used.
            Conversation(staff);
            Send(staff, "Alice walked to the pond");
            Send(staff, "Alice skipped lunch");
            // Both staff posts still wait for approval, so the family does not see them yet.
            Assert.DoesNotContain("Alice walked", Open(On(server, Steps.Maple, "family@maplegrove.example", "Family#2024"), "Message Panel").Render());

            var admin = Open(On(server, Steps.Maple, "admin@maplegrove.example", "Admin#2024"), "Message Panel");
            // "Pending (2)" counts the two staff posts awaiting approval for that resident.
            Assert.Contains("Alice Martin - Pending (2)", admin.Render());
            Conversation(admin);
            // In the options list, "1" approves (MessageApproved toast) and "2" opens the edit
            // popup (MessageEdited after btnUpdate).
            admin.Run("tap Alice walked to the pond", "tap optionsicon.png", "1");
            Assert.Contains(AppResource.MessageApproved, admin.Toasts);
            admin.Run("tap Alice skipped lunch", "tap optionsicon.png", "2", "type txtMessage Alice had a late lunch", "tap btnUpdate");
            Assert.Contains(AppResource.MessageEdited, admin.Toasts);
            // The edited message is approved with option 1. The first post, approved earlier, is
            // then deleted through the delete icon and the "Delete" confirmation.
            admin.Run("tap Alice had a late lunch", "tap optionsicon.png", "1", "tap Alice walked to the pond", "tap deleteicon.png", "Delete");
            Assert.DoesNotContain("Alice walked", admin.Render());

            // Only the approved edited text reaches the family: the text before the edit and the
            // deleted post must both be absent.
            var family = Open(On(server, Steps.Maple, "family@maplegrove.example", "Family#2024"), "Message Panel").Render();
            Assert.Contains("Alice had a late lunch", family);
            Assert.DoesNotContain("Alice skipped lunch", family);
            Assert.DoesNotContain("Alice walked", family);
        }

        [Fact]
        public void Edit_refuses_empty_and_unchanged_text()
        {
            using var server = SmileServerHost.Start();
            var admin = Open(On(server, Steps.Sunrise, "admin@sunriseoaks.example", "Admin#2024"), "Resident Messages");
            // Opens a seeded message in the resident conversation and picks option "2", edit.
            admin.Run("tap Frank Moreau", "tap Hi Frank, the astronomy evening moves to Thursday.", "tap optionsicon.png", "2");
            Assert.IsType<EditMessagePopup>(admin.Current);
            // Saving with the text unchanged is refused with SameMessageValidation.
            admin.Run("tap btnUpdate");
            Assert.Contains(AppResource.SameMessageValidation, admin.Dialog);
            // "OK" dismisses the dialog. Typing nothing empties the box, and saving is then
            // refused with EmptyMessageValidation.
            admin.Run("OK", "type txtMessage ", "tap btnUpdate");
            Assert.Contains(AppResource.EmptyMessageValidation, admin.Dialog);
            // Cancel closes the popup and leaves the original text in the conversation.
            admin.Run("OK", "tap btnCancel");
            Assert.Contains("Hi Frank, the astronomy evening moves to Thursday.", admin.Render());
        }

        [Fact]
        public void Staff_directory_searches_and_chats_with_a_staff_member_polled_copied_and_deleted()
        {
            using var server = SmileServerHost.Start();
            var admin = Open(On(server, Steps.Maple, "admin@maplegrove.example", "Admin#2024"), "Service Directory");
            Assert.IsType<StaffDirectoryMasterPage>(admin.Window.Page);
            // The search in box 4 matches on part of an email address as well as on names. A query
            // matching no one empties the list.
            Assert.Contains("Sam Patel", admin.Run("type 4 staff@").Render());
            Assert.DoesNotContain("Sam Patel", admin.Run("type 4 nobody").Render());
            // Opening the flyout opens the chat with the first staff member listed.
            Conversation(admin);
            Assert.IsType<SmileStaffDirectory>(admin.Current);
            Send(admin, "Can you cover Friday?");

            // Sam answers from his own phone while the chat stays open.
            using (var http = new HttpClient { BaseAddress = new Uri(server.BaseAddress() + "/c/maplegrove/SmileApi/Smile/") })
            {
                // Logs in over the REST API as the staff user and blocks on .Result. The returned
                // TokenId is then sent as the AuthenticationToken header on later calls.
                var login = http.PostAsJsonAsync("LoginV2", new { Username = "staff@maplegrove.example", Password = "Staff#2024" }).Result.Content.ReadFromJsonAsync<JsonElement>().Result;
                http.DefaultRequestHeaders.Add("AuthenticationToken", login.GetProperty("TokenId").GetString());
                Assert.True(http.PostAsJsonAsync("SendMessageUpdated", new { ModuleId = 3, ToUserId = 1001, SelectedResidents = new[] { 1001 }, MessageContent = "Sure, I can" }).Result.IsSuccessStatusCode);
            }
            // The open chat must pick up the reply by polling, within 12 seconds, without being
            // reopened.
            Assert.True(admin.Until(() => admin.Render().Contains("Sure, I can"), TimeSpan.FromSeconds(12)));

            // Copying is recorded as a device event, which Phone.Events collects.
            admin.Run("tap Can you cover Friday?", "tap copyicon.png");
            Assert.Contains("[device] copied: Can you cover Friday?", Phone.Events);
            // Deleting the admin's own message removes only it, and the staff reply stays in the
            // chat.
            admin.Run("tap Can you cover Friday?", "tap deleteicon.png", "Delete");
            var chat = admin.Render();
            Assert.DoesNotContain("Can you cover Friday?", chat);
            Assert.Contains("Sure, I can", chat);
            Chat.SendsOffline(admin, server);
        }

        [Fact]
        public void Resident_directory_searches_describes_and_calls()
        {
            // Logging in without a server address gives the phone its own server.
            using var phone = Open(Steps.LogIn(Steps.Maple, "resident@maplegrove.example", "Resident#2024"), "Directory");
            Assert.IsType<AllResidentDirectory>(phone.Current);
            // The search also matches room text: the query finds one resident and leaves out
            // another.
            var found = phone.Run("type 4 room 11").Render();
            Assert.Contains("Bernard Cole", found);
            Assert.DoesNotContain("Alice Martin", found);
            // Clearing the search brings the full list back before a resident is opened in the
            // description page.
            phone.Run("type 4 ", "tap Alice Martin");
            Assert.IsType<ResidentDescription>(phone.Current);
            Assert.Contains("Retired teacher, loves gardening.", phone.Render());
            // Closing the description and tapping the phone number produces a dialling event with
            // that number.
            phone.Run("tap Close", "tap 5551230101");
            Assert.Contains("[device] dialling 5551230101", Phone.Events);
        }
    }
}
