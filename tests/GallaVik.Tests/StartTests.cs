/*
 * Tests drive a simulated phone from app start through the version check, community choice, login,
 * a language switch and password reset. Each test gets a fresh phone from Steps and checks its
 * current page, dialog, toasts and saved preferences. Some tests first start their own server from
 * an edited copy of the default seed. Because that server is declared before the phone, the phone
 * is disposed first.
 */
using GallaVik.Pages;
using DeviceHost;
using System.Text.Json.Nodes;
using Xunit;

namespace GallaVik.Tests
{
    // From the app's start to the menu.
    public class StartTests
    {
        [Fact]
        public void Start_passes_the_version_gate_and_lists_the_communities()
        {
            using var phone = Steps.Fresh();
            Assert.IsType<CommunitiesSelection>(phone.Current);
            Assert.Null(phone.Dialog);
            var screen = phone.Run("tap Select Provider").Render();
            Assert.Contains(Steps.Sunrise, screen);
            Assert.Contains(Steps.Maple, screen);
        }

        // A server whose version list is edited by `edit`.
        static IDisposable ServerWith(Action<JsonArray> edit, out string url)
        {
            // A new file name for each call means each server reads its own seed, so an edit never
            // reaches another test.
            var seed = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
            var json = JsonNode.Parse(File.ReadAllText(SmileServer.Store.DefaultSeedPath));
            // The edit changes the parsed AppVersions array in place, and the changed document is
            // what gets written to the seed.
            edit(json["AppVersions"].AsArray());
            File.WriteAllText(seed, json.ToJsonString());
            // The caller must dispose the returned server to stop it.
            var server = SmileServer.SmileServerHost.Start(seedPath: seed);
            url = SmileServer.SmileServerHost.BaseAddress(server);
            return server;
        }

        [Fact]
        public void An_unsupported_version_asks_for_the_update_then_closes()
        {
            // With the first entry's versions set to 1.1.0 and 1.2.0, the app is expected to stop
            // at the update dialog instead of the community page.
            using var server = ServerWith(versions => versions[0]["Version"] = new JsonArray("1.1.0", "1.2.0"), out var url);
            using var phone = Steps.Fresh(url);
            Assert.Contains("Please update to the latest version", phone.Dialog);
            Assert.False(phone.Closed);
            // Answering Yes logs an event with the store link and closes the app.
            phone.Run("Yes");
            Assert.Contains(Phone.Events, e => e.Contains("play.google.com"));
            Assert.True(phone.Closed);
        }

        [Fact]
        public void A_version_list_with_only_the_test_entry_still_starts()
        {
            // After the first entry is removed, the remaining first entry lists only 1.0.0, and
            // start still reaches the community page.
            using var server = ServerWith(versions => { versions.RemoveAt(0); versions[0]["Version"] = new JsonArray("1.0.0"); }, out var url);
            using var phone = Steps.Fresh(url);
            Assert.IsType<CommunitiesSelection>(phone.Current);
            Assert.True(Helpers.GallaVikPreferences.IsVersionSupported());
        }

        [Fact]
        public void Choosing_a_community_opens_login_and_saves_its_server()
        {
            using var phone = Steps.Community(Steps.Sunrise);
            Assert.IsType<Login>(phone.Current);
            // The saved base URL is the server URL plus the community's path, ending in a slash.
            Assert.Equal(phone.ServerUrl + "/c/sunriseoaks/", Helpers.GallaVikPreferences.GetBaseUrl());
            Assert.True(Helpers.GallaVikPreferences.GetIsSunrise());
        }

        [Fact]
        public void French_relabels_login()
        {
            using var phone = Steps.Community(Steps.Maple);
            phone.Run("tap English/Español-Inglés", "French");
            Assert.Contains("Mot de passe oublié", phone.Render());
            // The language button shows the current language, so switching back taps the French
            // label.
            phone.Run("tap Français/French", "English");
        }

        [Fact]
        public void Wrong_password_is_refused_and_the_right_one_opens_the_menu_of_the_role()
        {
            using var phone = Steps.LogIn(Steps.Maple, "admin@maplegrove.example", "nope");
            Assert.IsType<Login>(phone.Current);
            Assert.NotEmpty(phone.Toasts);
            // Only the password is retyped; the user name from the failed attempt stays in its
            // field.
            phone.Run("type Password Admin#2024", "tap Login");
            Assert.IsType<Home>(phone.Current);
            Assert.IsType<LeftMenu>(phone.Window.Page);
            Assert.True(Helpers.GallaVikPreferences.GetIsAdmin());
        }

        [Fact]
        public void Empty_fields_are_refused_before_the_server()
        {
            using var phone = Steps.Community(Steps.Maple).Run("tap Login");
            Assert.IsType<Login>(phone.Current);
            Assert.Contains(AppResource.UsernamePasswordValidation, phone.Toasts);
        }

        [Fact]
        public void Forgot_password_checks_the_address_then_asks_the_server()
        {
            // An address that fails validation raises the InvalidEmail dialog before any request
            // is made; after OK, a valid address gets a different dialog.
            using var phone = Steps.Community(Steps.Maple).Run("tap Forgot password?", "type 1 not-an-address", "tap Submit");
            Assert.Contains(AppResource.InvalidEmail, phone.Dialog);
            phone.Run("OK", "type 1 family@maplegrove.example", "tap Submit");
            Assert.IsType<Login>(phone.Current);
            Assert.NotNull(phone.Dialog);
            Assert.DoesNotContain(AppResource.InvalidEmail, phone.Dialog);
        }
    }
}
