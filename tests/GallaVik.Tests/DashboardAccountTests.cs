/*
 * Tests for the dashboard, flyout menu and account pages after log-in: profile, password,
 * biometrics, notifications, consent, logout and badges. DashboardSteps finds a row by its text: N
 * reads the bracketed screen number, and Tap and Menu tap by label. Server resolves the Store from
 * the phone's own server, so tests can change data before the app reads it and check what the app
 * wrote. Tests that must change server state before logging in stop at the login page with
 * Steps.Community. Client-side state is read from GallaVikPreferences and App.
 */
using System.Text.RegularExpressions;
using DeviceHost;
using GallaVik.Helpers;
using GallaVik.Pages;
using GallaVik.Pages.Admin;
using GallaVik.Pages.Sunrise;
using Microsoft.Extensions.DependencyInjection;
using SmileServer;
using Xunit;

namespace GallaVik.Tests
{
    // Steps on the dashboard and menu, and a look into the phone's server.
    static class DashboardSteps
    {
        /// <summary>
        /// Tests change this Store directly and the app sees the changes at its next call, for
        /// example a forced password update set before login.
        /// </summary>
        public static Store Server(Phone phone) => phone.Server.Services.GetRequiredService<Store>();

        // The number the screen gives the row or tile showing this text.
        public static string N(Phone phone, string text)
        {
            // Multiline makes $ match at each line end. The text is trimmed and escaped, and
            // spaces may follow it. For example, the line "  [12] Activities" gives "12". Only the
            // first match counts.
            var m = Regex.Match(phone.Render(), @"\[(\d+)\]\s+" + Regex.Escape(text.Trim()) + @"\s*$", RegexOptions.Multiline);
            // Fails with the missing text in the message instead of returning an empty number.
            Assert.True(m.Success, "not on the screen: " + text);
            return m.Groups[1].Value;
        }

        /// <summary>
        /// Taps by the number found for the label, so labels containing spaces or accents can be
        /// tapped.
        /// </summary>
        public static Phone Tap(this Phone phone, string text) => phone.Run("tap " + N(phone, text));

        /// <summary>
        /// Opens the flyout first, because its entries are not on the screen until then.
        /// </summary>
        public static Phone Menu(this Phone phone, string entry) => phone.Run("menu").Tap(entry);

        // Sunrise users answer the consent popup first.
        public static Phone Sunrise(string user, string password) => Steps.LogIn(Steps.Sunrise, user, password);
    }

    // The dashboard, the menu and the account after log-in.
    public class DashboardAccountTests
    {
        /// <summary>
        /// Shared logins for both communities.
        /// </summary>
        const string SunriseFamily = "family@sunriseoaks.example", SunriseAdmin = "admin@sunriseoaks.example";
        const string MapleFamily = "family@maplegrove.example", MapleResident = "resident@maplegrove.example";

        [Fact]
        public void Home_tiles_and_menu_entries_open_their_pages()
        {
            using var phone = Steps.LogIn(Steps.Maple, MapleFamily, "Family#2024");
            Assert.IsType<Home>(phone.Current);
            // The Activities tile opens the upcoming events page.
            phone.Tap("Activities");
            Assert.IsType<UpComingEventsPage>(phone.Current);
            // dashboard.png returns to Home before the Calendar menu entry is used.
            phone.Run("tap dashboard.png").Menu("Calendar");
            Assert.IsType<Calender>(phone.Current);
            // Back from the calendar returns to Home.
            phone.Run("back");
            Assert.IsType<Home>(phone.Current);
            phone.Tap("Message Panel");
            Assert.IsType<GallaVik.Pages.Message>(phone.Current);
        }

        [Fact]
        public void English_labels_that_differ_from_the_page_names_still_open_their_pages()
        {
            using var phone = DashboardSteps.Sunrise(SunriseAdmin, "Admin#2024");
            phone.Tap("Community Events");
            Assert.IsType<SmileEventsheduler>(phone.Current);
            phone.Menu("Community Sticky");
            // The announcements page sits inside the flyout's Detail navigation page, so the casts
            // reach its current page. A different root fails with a cast exception.
            Assert.IsType<MenuAnnouncementTabbedPage>(((NavigationPage)((FlyoutPage)phone.Window.Page).Detail).CurrentPage);
            phone.Menu("Community Chat");
            Assert.IsType<SunriseAdminFamilyMessageMasterPage>(phone.Window.Page);
            phone.Run("tap dashboard.png").Menu("Resident Messages");
            Assert.IsType<SunriseAdminResidentMessageMasterPage>(phone.Window.Page);
            phone.Run("tap dashboard.png").Menu("Service Directory");
            Assert.IsType<StaffDirectoryMasterPage>(phone.Window.Page);
            phone.Run("tap dashboard.png").Menu("Our Moments Album");
            Assert.IsType<AdminMemorableMomentsMenu>(phone.Window.Page);
            // The Sunrise admin's menu has no "My Social Record" entry.
            Assert.DoesNotContain("My Social Record", phone.Run("tap dashboard.png", "menu").Render());
        }

        [Fact]
        public void French_labels_open_their_pages()
        {
            // French is chosen through the language picker before logging in, so the login button
            // and menu labels appear in French.
            using var phone = Steps.Community(Steps.Maple).Run("tap English/Español-Inglés", "French",
                "type UserName admin@maplegrove.example", "type Password Admin#2024", "tap Connexion");
            phone.Menu("Événement de calendrier");
            Assert.IsType<SmileEventsheduler>(phone.Current);
            phone.Menu("Tableau d'affichage");
            Assert.IsType<MenuAnnouncementTabbedPage>(((NavigationPage)((FlyoutPage)phone.Window.Page).Detail).CurrentPage);
            // nav.png opens the account options, and "Mot de passe" chooses the password entry.
            phone.Run("tap nav.png", "Mot de passe");
            Assert.IsType<UpdatePassword>(phone.Current);
            phone.Menu("Répertoire personnel");
            Assert.IsType<StaffDirectoryMasterPage>(phone.Window.Page);
        }

        [Fact]
        public void Picker_switches_the_resident_later_calls_are_about()
        {
            using var phone = DashboardSteps.Sunrise(SunriseFamily, "Family#2024");
            // After login the stored resident is the family's first resident. Picking another one
            // updates both the preference and the saved login details.
            Assert.Equal(201, GallaVikPreferences.GetResidentOrDivisionId());
            phone.Run("menu", "pick PickerList Grace Lee");
            Assert.Equal(203, GallaVikPreferences.GetResidentOrDivisionId());
            Assert.Equal(203, GallaVikPreferences.GetLoginDetails().ResidentId);
        }

        [Fact]
        public void Help_opens_the_guide_of_the_role()
        {
            using var phone = DashboardSteps.Sunrise(SunriseFamily, "Family#2024");
            // Events are cleared first, so the check only sees what the help tap produced.
            Phone.Events.Clear();
            phone.Run("tap sunrisehelpicon.png");
            Assert.Contains(Phone.Events, e => e.StartsWith("[device] document viewer opens SunriseGuide.pdf") && e.Contains("Sunrise Family Guide"));
        }

        [Fact]
        public void Every_guide_the_help_can_open_is_shipped()
        {
            // Each guide named here must exist in AppFiles and start with "%PDF". ReadAllText
            // throws if a file is missing.
            foreach (var guide in new[] { "SunriseAdminGuide.pdf", "SunriseAdminGuide.fr.pdf", "SunriseGuide.pdf", "SunriseGuide.fr.pdf",
                "SunriseResidentGuide.pdf", "SmileAdminGuide.pdf", "SmileGuide.pdf" })
                Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AppFiles", guide)));
        }

        [Fact]
        public void Profile_edits_are_saved_and_shown_again()
        {
            using var phone = Steps.LogIn(Steps.Maple, MapleFamily, "Family#2024").Run("tap nav.png", "Profile");
            Assert.IsType<UserProfile>(phone.Current);
            // The email entry has no name to type into, so its number is found from the value it
            // currently shows.
            var email = Regex.Match(phone.Render(), @"\[(\d+)\] entry: ""family@").Groups[1].Value;
            // Picks the item at index 2, which is checked through SelectedIndex after the page is
            // reopened.
            phone.Run("type " + email + " nina@maplegrove.example", "type MobileNumber 555-777-1234", "pick PickerList 2", "tap Upadte");
            Assert.Contains("Profile updated successfully.", phone.Toasts);
            // Going Home and reopening Profile shows the values loaded again.
            phone.Run("tap dashboard.png", "tap nav.png", "Profile");
            var screen = phone.Render();
            Assert.Contains("\"nina@maplegrove.example\"", screen);
            Assert.Contains("\"555-777-1234\"", screen);
            Assert.Equal(2, ((Picker)phone.Current.FindByName("PickerList")).SelectedIndex);
        }

        [Fact]
        public void Profile_refuses_a_bad_email_or_phone()
        {
            using var phone = Steps.LogIn(Steps.Maple, MapleFamily, "Family#2024").Run("tap nav.png", "Profile");
            var email = Regex.Match(phone.Render(), @"\[(\d+)\] entry: ""family@").Groups[1].Value;
            // A bad email alone gives EmailValidation, both fields bad give
            // EmailAndPhoneValidation, and a bad phone alone gives PhoneValidation.
            phone.Run("type " + email + " nina-at-home", "tap Upadte");
            Assert.Contains(AppResource.EmailValidation, phone.Toasts);
            phone.Run("type MobileNumber 12-34", "tap Upadte");
            Assert.Contains(AppResource.EmailAndPhoneValidation, phone.Toasts);
            phone.Run("type " + email + " nina@maplegrove.example", "tap Upadte");
            Assert.Contains(AppResource.PhoneValidation, phone.Toasts);
            // After all three refusals the server still holds the original email.
            Assert.Equal("family@maplegrove.example", DashboardSteps.Server(phone).UserById(1003).Email);
        }

        [Fact]
        public void Changed_password_is_the_one_login_checks()
        {
            using var phone = Steps.LogIn(Steps.Maple, MapleResident, "Resident#2024").Run("tap nav.png", "Change Password");
            Assert.IsType<UpdatePassword>(phone.Current);
            phone.Run("type OldPassword Resident#2024", "type NewPassword Maple#2025", "type confirmPassword Maple#2025", "tap btnUpdate");
            Assert.Contains("Password updated successfully.", phone.Toasts);
            // After the change, the old password no longer gets past Login.
            phone.Run("tap nav.png", "Logout", "type UserName " + MapleResident, "type Password Resident#2024", "tap Login");
            Assert.IsType<Login>(phone.Current);
            phone.Run("type Password Maple#2025", "tap Login");
            Assert.IsType<Home>(phone.Current);
        }

        [Fact]
        public void Password_form_checks_each_field_then_the_server_checks_the_old_one()
        {
            // With every field empty, the first check asks for the current password.
            using var phone = Steps.LogIn(Steps.Maple, MapleResident, "Resident#2024").Run("tap nav.png", "Change Password", "tap btnUpdate");
            Assert.Contains(AppResource.InsertCurrentPassword, phone.Dialog);
            // The wrong old password passes the form, but the weak new one is refused with
            // InvalidPasswordError. The form checks the new password before the server sees the
            // old one.
            phone.Run("OK", "type OldPassword wrong#2024", "type NewPassword abc", "tap btnUpdate");
            Assert.Contains(AppResource.InvalidPasswordError, phone.Dialog);
            phone.Run("OK", "type NewPassword Maple#2025", "type confirmPassword Maple#2026", "tap btnUpdate");
            Assert.Contains(AppResource.ConfirmPasswordNotMatch, phone.Dialog);
            phone.Run("OK", "type confirmPassword Maple#2025", "tap btnUpdate");
            // Once the form is valid the server rejects the wrong old password, and the stored
            // password stays as it was.
            Assert.Contains("The old password is incorrect.", phone.Toasts);
            Assert.Equal("Resident#2024", DashboardSteps.Server(phone).UserById(1004).Password);
        }

        [Fact]
        public void Forced_change_at_login_leads_back_to_login()
        {
            using var phone = Steps.Community(Steps.Maple);
            // The flag is set before login, so logging in leads to UpdatePassword instead of Home.
            DashboardSteps.Server(phone).UserById(1004).IsForcePasswordUpdate = true;
            phone.Run("type UserName " + MapleResident, "type Password Resident#2024", "tap Login");
            Assert.IsType<UpdatePassword>(phone.Current);

            // A call that fails (the session ended meanwhile) leaves the form for another try.
            var store = DashboardSteps.Server(phone);
            var token = GallaVikPreferences.GetLoginDetails().TokenId;
            var session = store.Sessions[token];
            store.Sessions.Remove(token);
            phone.Run("type OldPassword Resident#2024", "type NewPassword Maple#2025", "type confirmPassword Maple#2025", "tap btnUpdate");
            Assert.IsType<UpdatePassword>(phone.Current);
            // Restoring the same session object under the same token lets the retry succeed.
            store.Sessions[token] = session;

            phone.Run("type OldPassword Resident#2024", "type NewPassword Maple#2025", "type confirmPassword Maple#2025", "tap btnUpdate");
            // A successful forced change returns to Login with biometric login turned off.
            Assert.IsType<Login>(phone.Current);
            Assert.False(GallaVikPreferences.GetBiometricPreference());
            phone.Run("type UserName " + MapleResident, "type Password Maple#2025", "tap Login");
            Assert.IsType<Home>(phone.Current);

            // The server leaves out the entries a role has no page for.
            using var sunrise = Steps.LogIn(Steps.Sunrise, "resident@sunriseoaks.example", "Resident#2024");
            // Both the home tiles and the flyout menu are checked for the same entries.
            foreach (var screen in new[] { sunrise.Render(), sunrise.Run("menu").Render() })
            {
                Assert.Contains("Maintenance", screen);
                Assert.DoesNotContain("Resident Messages", screen);
                Assert.DoesNotContain("Clubs", screen);
            }
        }

        [Fact]
        public void Logout_returns_to_login_and_ends_the_session()
        {
            using var phone = Steps.LogIn(Steps.Maple, MapleFamily, "Family#2024");
            var token = GallaVikPreferences.GetLoginDetails().TokenId;
            // The session exists on the server before logout.
            Assert.True(DashboardSteps.Server(phone).Sessions.ContainsKey(token));
            phone.Run("tap nav.png", "Logout");
            Assert.IsType<Login>(phone.Current);
            Assert.False(App.IsLoggedIn);
            // Logout removes the session from the server as well as clearing the app's logged-in
            // flag.
            Assert.False(DashboardSteps.Server(phone).Sessions.ContainsKey(token));

            // The ⋮ of the Service Directory logs out too.
            phone.Run("type UserName admin@maplegrove.example", "type Password Admin#2024", "tap Login").Menu("Service Directory").Run("menu", "tap nav.png", "Logout");
            Assert.IsType<Login>(phone.Current);
            Assert.False(App.IsLoggedIn);
        }

        [Fact]
        public void Biometric_switch_follows_the_touch()
        {
            // "no" answers the simulated fingerprint prompt with a failure, so the preference
            // stays off.
            using var phone = Steps.LogIn(Steps.Maple, MapleFamily, "Family#2024").Run("menu", "toggle EnableBioMetric", "no");
            Assert.Contains(Constant.AuthenticationFailed, phone.Dialog);
            phone.Run("OK");
            Assert.False(GallaVikPreferences.GetBiometricPreference());
            phone.Run("toggle EnableBioMetric", "yes");
            Assert.Contains(Constant.AuthenticationSucceeded, phone.Dialog);
            phone.Run("OK");
            Assert.True(GallaVikPreferences.GetBiometricPreference());
            // With biometrics on, the switch label changes to AppResource.DisableBiometric.
            // Turning it off needs no fingerprint.
            Assert.Contains(AppResource.DisableBiometric, phone.Render());
            phone.Run("toggle EnableBioMetric");
            Assert.False(GallaVikPreferences.GetBiometricPreference());
        }

        [Fact]
        public void Fingerprint_logs_in_with_the_saved_account()
        {
            // Biometrics are turned on before logout, so the fingerprint button on Login can use
            // the saved account.
            using var phone = Steps.LogIn(Steps.Maple, MapleFamily, "Family#2024").Run("menu", "toggle EnableBioMetric", "yes", "OK", "menu", "tap nav.png", "Logout");
            Assert.IsType<Login>(phone.Current);
            phone.Run("tap imgBiometricLogin", "no");
            Assert.IsType<Login>(phone.Current);
            phone.Run("tap imgBiometricLogin", "yes");
            Assert.IsType<Home>(phone.Current);
            // 1003 is the id the Store gives the Maple family user, as the profile test's
            // UserById(1003) check also shows.
            Assert.Equal(1003, GallaVikPreferences.GetLoginDetails().UserId);
        }

        [Fact]
        public void Notification_switch_registers_the_phone_with_the_server()
        {
            // The first toggle turns notifications off. Clearing the server's tokens means the
            // next toggle must register the phone again.
            using var phone = Steps.LogIn(Steps.Maple, MapleFamily, "Family#2024").Run("menu", "toggle EnableNotification");
            Assert.False(GallaVikPreferences.GetNotificationPreference());
            DashboardSteps.Server(phone).MobileTokens.Clear();
            phone.Run("toggle EnableNotification");
            Assert.True(GallaVikPreferences.GetNotificationPreference());
            // The registered token is "fcm-" plus the phone's DeviceId, stored for this user with
            // device type "ANDROID".
            Assert.Contains(DashboardSteps.Server(phone).MobileTokens, t => t.UserId == 1003 && t.Token == "fcm-" + phone.DeviceId && t.DeviceType == "ANDROID");
        }

        [Fact]
        public void Sunrise_consent_is_asked_until_given_and_stored()
        {
            using var phone = Steps.Community(Steps.Sunrise).Run("type UserName " + SunriseFamily, "type Password Family#2024", "tap Login");
            Assert.IsType<UserConsentPopup>(phone.Current);
            // The first Accept is refused with AcceptTermsToProceed. After both boxes are toggled
            // it goes through.
            phone.Run("toggle smileTermsCheckbox", "tap Accept");
            Assert.Contains(AppResource.AcceptTermsToProceed, phone.Dialog);
            phone.Run("OK", "toggle smileTermsCheckbox", "toggle mediaConsentCheckbox", "tap Accept");
            Assert.IsType<Home>(phone.Current);
            // Single requires exactly one consent record for the user. It stores terms accepted
            // and data privacy not accepted.
            var consent = Assert.Single(DashboardSteps.Server(phone).Consents, c => c.UserId == 2003);
            Assert.True(consent.TermsOfServiceFlag);
            Assert.False(consent.DataPrivacyFlag);
            // With consent stored, the next login goes to Home without the popup.
            phone.Run("tap nav.png", "Logout", "type UserName " + SunriseFamily, "type Password Family#2024", "tap Login");
            Assert.IsType<Home>(phone.Current);
        }

        [Fact]
        public void Expiration_warning_shows_once_after_login()
        {
            using var phone = Steps.Community(Steps.Maple);
            // A membership expiring today triggers the warning at login.
            DashboardSteps.Server(phone).ResidentById(103).MembershipExpires = DateTime.Today;
            phone.Run("type UserName " + MapleFamily, "type Password Family#2024", "tap Login");
            Assert.Contains(AppResource.ExpirationWarningTitle, phone.Dialog);
            phone.Run("OK", "tap dashboard.png");
            Assert.IsType<Home>(phone.Current);
            // The warning is not shown again after returning to Home.
            Assert.Null(phone.Dialog);
        }

        [Fact]
        public void Home_badges_show_the_unread_counts()
        {
            using var phone = Steps.Community(Steps.Sunrise);
            var store = DashboardSteps.Server(phone);
            // Every seeded message is marked read by users 2001 and 2003, so only the three
            // messages added below can be unread.
            foreach (var m in store.Messages) m.ReadBy.AddRange(new[] { 2001, 2003 });
            foreach (var from in new[] { 2002, 2002, 2004 })
                store.Messages.Add(new SmileServer.Message { Id = store.NewId(), ModuleId = from == 2004 ? 2 : 1, ResidentId = 201, FromUserId = from, Text = "Hello", CreatedOn = DateTime.Now, ReadBy = { from } });
            // An active staff token is added, and the family's login must collect it into
            // App.AdminMobileTokens.
            store.MobileTokens.Add(new MobileToken { UserId = 2002, DeviceType = "IOS", Token = "staff-phone", IsActive = true });
            phone.Run("type UserName " + SunriseFamily, "type Password Family#2024", "tap Login", "tap Accept");
            // The badge is on the line above the tile. The family sees 2, one for each module 1
            // message.
            Assert.Matches(@"\n\s+2\n\s+\[\d+\] Message Panel", phone.Render());
            Assert.Contains(App.AdminMobileTokens, t => t.Token == "staff-phone");
            phone.Run("tap nav.png", "Logout", "type UserName " + SunriseAdmin, "type Password Admin#2024", "tap Login", "tap Accept");
            // For the admin, App.NotificationCount is empty.
            Assert.Equal("", App.NotificationCount);
            // The admin's Resident Messages badge shows 1, the module 2 message.
            Assert.Matches(@"\n\s+1\n\s+\[\d+\] Resident Messages", phone.Render());
        }
    }
}
