/*
 * Messaging tests for Sunrise families and residents: staff messages with attachments, resident
 * groups, group chat, and resident-to-resident chat. Chat holds the steps: it finds editors and
 * rows by their bracketed screen numbers, writes attachment files into the phone's folder, and
 * plays another user's part over the HTTP API. Api logs in afresh on every call, then GETs or
 * POSTs, and Thread uses it to read a resident's thread as the staff see it. Tests with two
 * residents start one shared server with Chat.Server and stop it in finally. The others use the
 * phone's own server. SendsOffline stops the server, so it is always the last step.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using DeviceHost;
using GallaVik.Pages;
using GallaVik.Pages.Resident;
using GallaVik.Pages.Sunrise;
using GallaVik.ResponseModel;
using Microsoft.AspNetCore.Builder;
using SmileServerHost = SmileServer.SmileServerHost;
using Xunit;

namespace GallaVik.Tests
{
    // Steps in the messaging pages.
    static class Chat
    {
        // A phone logged in on the given server (null: its own), showing the page the menu's "Message Panel" opens.
        public static Phone Messages(string user, string password, string server = null) =>
            Steps.LogIn(Steps.Sunrise, user, password, server).Run("menu", "tap Message Panel");

        // A server that outlives the phones, for two users on one community.
        public static WebApplication Server() => Task.Run(() => SmileServerHost.Start("http://127.0.0.1:0")).Result;

        /// <summary>
        /// Runs StopAsync on a thread-pool thread and blocks until it finishes. It is called from
        /// finally blocks and from SendsOffline.
        /// </summary>
        public static void Stop(WebApplication server) => Task.Run(() => server.StopAsync()).Wait();

        // With the server gone, a send says so and leaves the text in the box.
        public static void SendsOffline(Phone phone, WebApplication server)
        {
            // The server is stopped first, so the send cannot reach it. The page must show the
            // NetConnectionCheck toast and keep the typed text in the editor.
            Stop(server);
            phone.Say("Still there?");
            Assert.Contains(AppResource.NetConnectionCheck, phone.Toasts);
            Assert.Contains("editor: \"Still there?\"", phone.Render());
        }

        /// <summary>
        /// Types into the first editor on the screen, whatever its text, then taps send. If no
        /// editor is shown, Number gives "" and the command has no number.
        /// </summary>
        public static Phone Say(this Phone phone, string text) =>
            phone.Run($"type {Number(phone.Render(), @"\[(\d+)\] editor:")} {text}", "tap send.png");

        /// <summary>
        /// Writes the fixed bytes to a file with the given name in the phone's folder, then picks
        /// the attachment option and that file, and sends. The tests pass option 1 with .png, 2
        /// with .mp4 and 3 with .pdf.
        /// </summary>
        public static Phone Attach(this Phone phone, int option, string file)
        {
            File.WriteAllBytes(Path.Combine(phone.Folder, file), Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            return phone.Run("tap attachment.png", option.ToString(), file, "tap send.png");
        }

        // The [number] of the list row whose lines hold the text.
        public static string Row(Phone phone, string text)
        {
            // Holds the number of the last line that is only "[n]". The first later line
            // containing the text returns it, so the result is the nearest row marker above the
            // text, or null if there is none.
            string row = null;
            var screen = phone.Render();
            foreach (var line in screen.Split('\n'))
            {
                var m = Regex.Match(line, @"^\s*\[(\d+)\]\s*$");
                if (m.Success) row = m.Groups[1].Value;
                else if (line.Contains(text)) return row;
            }
            // Fails with the whole screen in the message so the missing row can be seen.
            throw new Xunit.Sdk.XunitException("no row with " + text + " in\n" + screen);
        }

        // Ticks the check box in front of a name.
        public static Phone Tick(this Phone phone, string name) =>
            phone.Run("tap " + Number(phone.Render(), @"\[(\d+)\] \(image orange_\w+\.png\)[^\n]*\n([^\n]*\(tap area\)\n)?\s*" + name));

        /// <summary>
        /// Returns the first capture group of the first match, or "" when nothing matches.
        /// </summary>
        public static string Number(string screen, string pattern) => Regex.Match(screen, pattern).Groups[1].Value;

        // Another user's app (the staff's by default): log-in, then SmileApi/Smile calls with its token.
        public static JsonElement Api(Phone phone, string path, object body = null, string user = "staff@sunriseoaks.example", string password = "Staff#2024") => Task.Run(async () =>
        {
            // Calls go to the sunriseoaks SmileApi/Smile routes of the phone's server.
            using var http = new HttpClient { BaseAddress = new Uri(phone.ServerUrl + "/c/sunriseoaks/SmileApi/Smile/") };
            // A new login on every call, so each call uses a fresh token for the given user.
            var login = await (await http.PostAsJsonAsync("LoginV2", new { Username = user, Password = password })).Content.ReadFromJsonAsync<JsonElement>();
            http.DefaultRequestHeaders.Add("AuthenticationToken", login.GetProperty("TokenId").GetString());
            // Without a body the call is a GET on the path, and with one it is a JSON POST.
            var reply = body == null ? await http.GetAsync(path) : await http.PostAsJsonAsync(path, body);
            return await reply.Content.ReadFromJsonAsync<JsonElement>();
        }).Result;

        /// <summary>
        /// Reads page 1 with up to 100 messages as the staff. The raw JSON is searched as text by
        /// the tests.
        /// </summary>
        public static string Thread(Phone phone, int residentId, int moduleId) =>
            Api(phone, $"GetMessagesForStaffUpdated?residentId={residentId}&moduleId={moduleId}&pageNumber=1&pagecount=100").GetRawText();
    }

    // Messages of families and residents with the staff, resident groups and their chat,
    // resident-to-resident chat. The staff's side is read and written through the server as the staff's app does.
    public class MessagingTests
    {
        const string Frank = "resident@sunriseoaks.example", Evelyn = "evelyn@sunriseoaks.example", Resident = "Resident#2024";

        [Fact]
        public void Family_member_writes_with_an_image_and_reads_the_staff_reply()
        {
            using var phone = Chat.Messages("family@sunriseoaks.example", "Family#2024");
            Assert.IsType<Message>(phone.Current);
            // The text is sent first, and then the image as a message of its own.
            phone.Say("Is the hair salon open on Monday?").Attach(1, "pic.png");
            var screen = phone.Render();
            Assert.Contains("Is the hair salon open on Monday?", screen);
            // The image's URL is taken from the rendered message and must download with status
            // 200.
            var image = Regex.Match(screen, @"\(image (http\S+\.png)\)").Groups[1].Value;
            Assert.Equal(200, (int)Task.Run(() => new HttpClient().GetAsync(image)).Result.StatusCode);

            var staffSees = Chat.Thread(phone, 201, 1);
            Assert.Contains("Is the hair salon open on Monday?", staffSees);
            // The staff thread holds the uploaded file's name, the part after the last '/'.
            Assert.Contains(image[(image.LastIndexOf('/') + 1)..], staffSees);
            // The staff reply is posted through the API, and reopening the panel loads it.
            Chat.Api(phone, "SendMessageUpdated", new { ResidentId = 201, SelectedResidents = new[] { 201 }, MessageContent = "Yes, from 9 to 12.", ModuleId = 1 });
            phone.Run("menu", "tap Message Panel");
            Assert.Contains("Yes, from 9 to 12.", phone.Render());

            // Tapping the image opens it in the gallery page.
            phone.Run("tap " + Chat.Number(phone.Render(), @"\[(\d+)\] \(image http"));
            Assert.IsType<GalleryTemplate>(phone.Current);
            // Back from the gallery, the text message is deleted through its row.
            phone.Run("back").Run("tap " + Chat.Row(phone, "hair salon"), "tap deleteicon.png", "Delete");
            Assert.DoesNotContain("hair salon", phone.Render());
            Chat.SendsOffline(phone, phone.Server);
        }

        [Fact]
        public void Video_and_file_attachments_open_in_the_player_and_download()
        {
            using var phone = Chat.Messages("family@sunriseoaks.example", "Family#2024");
            phone.Attach(2, "clip.mp4").Attach(3, "menu.pdf");
            // The video icon opens the player. The PDF icon opens the browser and downloads the
            // file, and the pause lets that event arrive.
            phone.Run("tap " + Chat.Number(phone.Render(), @"\[(\d+)\] \(image video\.png\)"));
            Assert.IsType<PreviewVideo>(phone.Current);
            phone.Run("back").Run("tap " + Chat.Number(phone.Render(), @"\[(\d+)\] \(image pdf\.png\)"), "sleep 500");
            Assert.Contains(Phone.Events, e => e.StartsWith("[device] browser opens") && e.EndsWith(".pdf"));
            Assert.True(phone.Until(() => Directory.GetFiles(Path.Combine(phone.Folder, "Download"), "*.pdf").Any()));
        }

        [Fact]
        public void An_empty_message_is_not_sent_and_the_box_is_cleared()
        {
            using var phone = Chat.Messages("family@sunriseoaks.example", "Family#2024");
            var before = Chat.Thread(phone, 201, 1);
            phone.Say("   ");
            // The number of "MessageId" occurrences in the staff thread is unchanged, so nothing
            // was sent, and the editor is empty again.
            Assert.Equal(before.Split("MessageId").Length, Chat.Thread(phone, 201, 1).Split("MessageId").Length);
            Assert.Contains("editor: \"\"", phone.Render());
        }

        [Fact]
        public void Resident_chats_with_staff_who_answer_within_a_poll_then_copies_and_deletes()
        {
            using var phone = Chat.Messages(Frank, Resident);
            Assert.IsType<CommunityCommunication>(phone.Current);
            phone.Say("Could someone fix my reading lamp?").Attach(1, "lamp.png");
            // The message reaches the thread the staff read for this resident.
            Assert.Contains("Could someone fix my reading lamp?", Chat.Thread(phone, 202, 2));
            Assert.Matches(@"\(image http\S+\.png\)", phone.Render());

            Chat.Api(phone, "SendMessageUpdated", new { ResidentId = 202, SelectedResidents = new[] { 202 }, MessageContent = "On our way this afternoon.", ModuleId = 2 });
            // The open chat shows the staff answer by polling, within 12 seconds.
            Assert.True(phone.Until(() => phone.Render().Contains("On our way this afternoon."), TimeSpan.FromSeconds(12)));

            phone.Run("tap " + Chat.Row(phone, "reading lamp"), "tap copyicon.png");
            Assert.Contains("[device] copied: Could someone fix my reading lamp?", Phone.Events);
            phone.Run("tap " + Chat.Row(phone, "reading lamp"), "tap deleteicon.png", "Delete");
            Assert.DoesNotContain("reading lamp", phone.Render());
            Chat.SendsOffline(phone, phone.Server);
        }

        [Fact]
        public void Resident_creates_renames_edits_leaves_and_deletes_groups()
        {
            // Two residents are ticked, the group is named, created and confirmed.
            using var phone = Chat.Messages(Frank, Resident).Run("tap Groups", "tap Manage Groups", "Create Groups")
                .Tick("Evelyn Hart").Tick("Irene Dubois").Run("tap Next", "type grpName Garden Club", "tap Create", "OK");
            Assert.Contains("Garden Club", phone.Render());

            phone.Run("tap Manage Groups", "Rename", "tap Garden Club", "type grpName Garden Friends", "tap Rename", "OK");
            Assert.Contains("Garden Friends", phone.Render());
            Assert.DoesNotContain("Garden Club", phone.Render());
            var groups = phone.Current;
            phone.Run("tap Manage Groups", "Rename", "back");      // back closes the popup, and only it
            Assert.Same(groups, phone.Current);

            // Members: one other resident is too few, two are kept.
            phone.Run("tap Manage Groups", "Edit Residents", "tap Garden Friends").Tick("Irene Dubois").Run("tap Update Profile");
            Assert.Contains(AppResource.SelectResidentToCreateGroup, phone.Dialog);
            phone.Run("OK").Tick("Irene Dubois").Run("tap Update Profile");
            Assert.Contains(AppResource.GroupUpdatedSuccessfully, phone.Dialog);
            // The tap area under the group name opens the group's detail page.
            phone.Run("OK").Run("tap " + Chat.Number(phone.Render(), @"Garden Friends\s+\[(\d+)\] \(tap area\)"));
            Assert.IsType<SunriseGroupDetail>(phone.Current);
            Assert.Contains("Irene Dubois", phone.Render());

            // The owner of Stargazers hands it to Irene on leaving.
            phone.Run("tap Close", "tap Manage Groups", "Leave", "tap Stargazers", "Leave");
            // Leaving a group the user owns asks for a new owner first.
            Assert.Contains(AppResource.ChooseNewOwner, phone.Render());
            phone.Run("tap Irene Dubois", "OK");
            Assert.DoesNotContain("Stargazers", phone.Render());

            // Cancelling the delete confirmation must leave no loading indicator behind.
            phone.Run("tap Manage Groups", "Delete").Tick("Garden Friends").Run("tap Delete", "Cancel");
            Assert.Null(phone.Loading);
            phone.Run("tap Delete", "Delete", "OK");
            Assert.DoesNotContain("Garden Friends", phone.Render());
            Assert.IsType<SunriseGroupPage>(phone.Current);
        }

        [Fact]
        public void A_group_needs_two_other_residents_then_a_name()
        {
            // A single other resident is refused at Next. With two, Create without a name is
            // refused too.
            using var phone = Chat.Messages(Frank, Resident).Run("tap Groups", "tap Manage Groups", "Create Groups").Tick("Evelyn Hart").Run("tap Next");
            Assert.Contains(AppResource.SelectResidentToCreateGroup, phone.Dialog);
            phone.Run("OK").Tick("Irene Dubois").Run("tap Next", "tap Create");
            Assert.Contains(AppResource.EnterGroupName, phone.Dialog);
            phone.Run("OK");
            // After that refusal the page stays on resident selection.
            Assert.IsType<SelectResidents>(phone.Current);
        }

        [Fact]
        public void Group_members_read_each_others_messages_and_delete_only_their_own()
        {
            // A shared server lets two residents take turns, and finally stops it even if an
            // assertion fails.
            var server = Chat.Server();
            try
            {
                // Each phone is disposed before the next one logs in.
                using (var frank = Chat.Messages(Frank, Resident, SmileServerHost.BaseAddress(server)))
                    frank.Run("tap Groups", "tap Stargazers").Say("Meteor shower at midnight!");

                using (var evelyn = Chat.Messages(Evelyn, Resident, SmileServerHost.BaseAddress(server)).Run("tap Groups", "tap Stargazers"))
                {
                    Assert.IsType<SunriseGroupMessagePage>(evelyn.Current);
                    Assert.Contains("Meteor shower at midnight!", evelyn.Render());
                    evelyn.Say("I'll bring blankets.");
                    // A third member posts to the group through the API, and Evelyn's open chat
                    // must pick it up by polling.
                    Chat.Api(evelyn, "SendGroupMessage", new { Message = "Count me in.", GroupId = 6001 }, "irene@sunriseoaks.example", Resident);
                    Assert.True(evelyn.Until(() => evelyn.Render().Contains("Count me in."), TimeSpan.FromSeconds(12)));
                    evelyn.Run("tap " + Chat.Row(evelyn, "Meteor shower"), "tap copyicon.png");
                    Assert.Contains("[device] copied: Meteor shower at midnight!", Phone.Events);

                    // Deleting another member's message is refused with CannotDeleteMessage, while
                    // her own message can be deleted.
                    evelyn.Run("tap " + Chat.Row(evelyn, "Meteor shower"), "tap deleteicon.png", "Delete");
                    Assert.Contains(AppResource.CannotDeleteMessage, evelyn.Toasts);
                    evelyn.Run("tap " + Chat.Row(evelyn, "blankets"), "tap deleteicon.png", "Delete");
                    Assert.DoesNotContain("blankets", evelyn.Render());
                    Assert.Contains("Meteor shower at midnight!", evelyn.Render());

                    // A member who does not own the group leaves with a single confirmation.
                    evelyn.Run("back", "tap Manage Groups", "Leave", "tap Stargazers", "Leave", "OK");
                    Assert.DoesNotContain("Stargazers", evelyn.Render());
                }
                // Frank, the owner, reopens the group. SendsOffline stops the server, and finally
                // stops it once more.
                using var owner = Chat.Messages(Frank, Resident, SmileServerHost.BaseAddress(server)).Run("tap Groups", "tap Stargazers");
                Chat.SendsOffline(owner, server);
            }
            finally { Chat.Stop(server); }
        }

        [Fact]
        public void Residents_write_to_each_other_and_unread_senders_show_in_bold()
        {
            var server = Chat.Server();
            try
            {
                using (var frank = Chat.Messages(Frank, Resident, SmileServerHost.BaseAddress(server)))
                {
                    // A direct chat with another resident opens in SmileStaffDirectory.
                    frank.Run("tap Residents", "tap Evelyn Hart").Say("Tea at four?");
                    Assert.IsType<SmileStaffDirectory>(frank.Current);
                    Assert.Contains("Tea at four?", frank.Render());
                    // Back in the list, two residents are ticked and receive one message through
                    // Send Message.
                    frank.Run("back").Tick("Evelyn Hart").Tick("Irene Dubois").Run("tap Send Message").Say("Bingo tonight, neighbours!");
                    Assert.Contains("Message sent successfully!", frank.Toasts);
                    Assert.IsType<AvaliableResidentDirectory>(frank.Current);
                }

                using var evelyn = Chat.Messages(Evelyn, Resident, SmileServerHost.BaseAddress(server)).Run("tap Residents");
                // The list items are read directly to check their font.
                var list = ((AvaliableResidentDirectory)evelyn.Current).FindByName<ListView>("residentDirectoryListView");
                var frankRow = list.ItemsSource.Cast<Residents>().Single(r => r.Name == "Frank Moreau");
                Assert.Equal(FontAttributes.Bold, frankRow.FontAttribute);
                evelyn.Run("tap Frank Moreau");
                Assert.Contains("Tea at four?", evelyn.Render());
                Assert.Contains("Bingo tonight, neighbours!", evelyn.Render());
                evelyn.Run("back");
                // The check after back reads the same item object, so it passes only if that
                // object itself is updated to FontAttributes.None once the messages are read.
                Assert.Equal(FontAttributes.None, frankRow.FontAttribute);
            }
            finally { Chat.Stop(server); }
        }
    }
}
