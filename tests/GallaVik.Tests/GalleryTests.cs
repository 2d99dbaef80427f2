/*
 * Tests memorable moments and the community gallery end to end as the Maple Grove admin, family
 * member or resident. LogIn seeds the phone's folder with a photo, an audio file and a video file
 * so the app's pickers have files to offer. Upload drives the add form, and Images counts
 * server-resized thumbnails in the rendered screen. Tests assert on toasts, dialogs, device events
 * such as share and play, and page types. Several log out and back in as another role on the same
 * phone to see what that role is shown after a delete or upload.
 */
using System.Text.RegularExpressions;
using GallaVik.Pages;
using DeviceHost;
using Xunit;

namespace GallaVik.Tests
{
    // Memorable moments (per resident: photos, audio, video) and the community gallery (per division).
    public class GalleryTests
    {
        const string Admin = "admin@maplegrove.example", Family = "family@maplegrove.example", Resident = "resident@maplegrove.example";

        // Logged in at Maple Grove, with a photo, a sound and a clip in the phone's folder (what the pickers offer).
        static Phone LogIn(string user, string password)
        {
            var phone = Steps.LogIn(Steps.Maple, user, password);
            // Only the photo holds real image bytes, decoded from an inline base64 string; the
            // audio and video files hold a few bytes of text.
            File.WriteAllBytes(Path.Combine(phone.Folder, "photo.png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            File.WriteAllText(Path.Combine(phone.Folder, "voice.amr"), "#!AMR\nvoice");
            File.WriteAllText(Path.Combine(phone.Folder, "clip.mp4"), "clip");
            return phone;
        }

        static Phone Moments(string user, string password) => LogIn(user, password).Run("menu", "tap Memorable Moments");

        /// <summary>
        /// Taps + and types the title, then opens chooseControl. The pick steps run next, usually a
        /// media-type choice and then file names, or recorder taps, before Add is pressed.
        /// </summary>
        static Phone Upload(Phone phone, string title, params string[] pick) =>
            phone.Run("tap +", "type FileTitle " + title, "tap chooseControl").Run(pick).Run("tap Add");

        /// <summary>
        /// Counts only images loaded from an http URL with a /resizeImage/ path, so toolbar icons
        /// such as shareicon.png are left out.
        /// </summary>
        static int Images(Phone phone) => Regex.Matches(phone.Render(), @"\(image http\S+/resizeImage/").Count;

        [Fact]
        public void Admin_picks_a_resident_and_hides_a_photo_for_itself_only()
        {
            using var phone = Moments(Admin, "Admin#2024");
            Assert.Contains("No records found", phone.Render());   // opened on the first resident, Alice Martin
            // The admin picks Bernard Cole from the side menu, and reference 8 is his photo card,
            // which opens in GalleryTemplate.
            phone.Run("menu", "tap Bernard Cole", "tap 8");
            Assert.IsType<GalleryTemplate>(phone.Current);
            var card = phone.Render();
            Assert.Contains("Chess tournament", card);
            Assert.Contains("Expiry Date: 01/05/2026", card);
            phone.Run("tap shareicon.png");
            // Share raises a device event carrying the attachment's .png URL, and the test checks
            // the last event.
            Assert.Matches(@"\[device\] share: http://\S+/Attachments/\w+\.png$", Phone.Events.Last());
            // After the admin's delete the admin's list is empty.
            phone.Run("tap deleteicon.png", "Delete");
            Assert.Contains(AppResource.ImageDeleteSuccess, phone.Toasts);
            Assert.Contains("No records found", phone.Render());

            // Back on the same phone as the resident, the photo still counts once, so the admin's
            // delete did not remove it for the resident.
            phone.Run("tap nav.png", "Logout", "type UserName " + Resident, "type Password Resident#2024", "tap Login", "menu", "tap Memorable Moments");
            Assert.Equal(1, Images(phone));
        }

        [Fact]
        public void Audio_plays_shares_and_deletes_the_ticked_recordings()
        {
            using var phone = Upload(Moments(Resident, "Resident#2024"), "Song for you", AppResource.ChooseAudio, "voice.amr").Run("tap Aud");
            Assert.Contains("Song for you", phone.Render());
            // Uses reference 10 for the row's play icon.
            phone.Run("tap 10");   // the row's play icon ([9] check box, [11] download, [12] share)
            Assert.Matches(@"\[device\] playing http://\S+/Attachments/\w+\.mp3$", Phone.Events.Last());
            // While audio plays the row shows the pause icon. The next tap on 10 pauses it before
            // 12 shares.
            Assert.Contains("pauseicon.png", phone.Render());
            phone.Run("tap 10", "tap 12");
            Assert.Matches(@"\[device\] share: http://\S+/Attachments/\w+\.mp3$", Phone.Events.Last());

            // Delete acts on the ticked rows, so box 9 is ticked first.
            phone.Run("toggle 9", "tap deleteicon.png", "Delete");
            Assert.Contains(AppResource.AudioDeleteSuccess, phone.Dialog);
            phone.Run("OK", "tap deleteicon.png");   // the toolbar icon stays; nothing is ticked now
            Assert.Contains(AppResource.SelectAudioToDelete, phone.Dialog);
            Assert.Contains("No records found", phone.Run("OK").Render());
        }

        [Fact]
        public void Video_opens_in_the_player_and_deletes()
        {
            using var phone = Upload(Moments(Resident, "Resident#2024"), "Our walk", AppResource.ChooseVideo, "clip.mp4").Run("tap Vid", "tap Our walk");
            Assert.IsType<PreviewVideo>(phone.Current);
            Assert.Matches(@"\[video playing\] http://\S+/Attachments/\w+\.mp4", phone.Render());
            phone.Run("tap deleteicon.png", "Delete");
            Assert.Contains(AppResource.VideoDeleteSuccess, phone.Toasts);
            // Deleting from the player returns to the MemorableMomentVedio list, which is now
            // empty.
            Assert.IsType<MemorableMomentVedio>(phone.Current);
            Assert.Contains("No records found", phone.Render());
        }

        [Fact]
        public void Resident_uploads_a_photo_and_a_recording_and_sees_them()
        {
            using var phone = Upload(Moments(Resident, "Resident#2024"), "Garden party", "Image", "photo.png");
            Assert.Contains(AppResource.UploadSuccessfully, phone.Toasts);
            // Two thumbnails: the resident's existing photo plus the one just uploaded.
            Assert.Equal(2, Images(phone));
            // The Record Audio path starts and stops the recorder before voice.amr is picked. The
            // empty modal stack shows the recorder closed after Add.
            Upload(phone, "Singing", "Record Audio", "tap startrecording.png", "tap stoprecoding.png", "voice.amr");
            Assert.Empty(phone.Window.Navigation.ModalStack);
            Assert.Contains("Singing", phone.Run("tap Aud").Render());
        }

        [Fact]
        public void Uploads_need_a_title_then_a_file()
        {
            // Add with no title warns first. With a title but no file it asks for a media type.
            using var phone = Moments(Admin, "Admin#2024").Run("tap +", "tap Add");
            Assert.Contains(AppResource.NullTitleWarning, phone.Dialog);
            phone.Run("OK", "type FileTitle Trip", "tap Add");
            Assert.Contains(AppResource.SelectMediaType, phone.Dialog);

            // The same two checks are repeated on the admin SmileGalleryAddPage, whose title field
            // is ent_Title.
            phone.Run("OK", "tap dashboard.png", "menu", "tap Smile Gallery", "tap +", "tap Add");
            Assert.IsType<Pages.Admin.SmileGalleryAddPage>(phone.Current);
            Assert.Contains(AppResource.NullTitleWarning, phone.Dialog);
            phone.Run("OK", "type ent_Title Fair", "tap Add");
            Assert.Contains(AppResource.SelectMediaType, phone.Dialog);
        }

        [Fact]
        public void Moments_load_more_pages_and_pull_refresh_starts_again()
        {
            // Sixteen files picked in one upload, added to the resident's one photo, make 17
            // moments.
            using var phone = Upload(Moments(Resident, "Resident#2024"), "Many", "Image", string.Join(",", Enumerable.Repeat("photo.png", 16)));
            Assert.Equal(15, Images(phone));   // 15 a page; the last row, now shown, asks for page 2
            // Pump lets the pending page-2 request finish and render.
            phone.Pump();
            Assert.Equal(17, Images(phone));
            // BeginRefresh stands in for a pull-down. After one pump the list holds page 1 again
            // (15), and the next pump fetches page 2, since its last row is visible again.
            phone.Current.FindByName<ListView>("MemorableMomentListView").BeginRefresh();   // pull down
            phone.Pump();
            Assert.Equal(15, Images(phone));
            phone.Pump();
            Assert.Equal(17, Images(phone));
        }

        [Fact]
        public void Admin_posts_photos_to_the_gallery_and_deletes_one_for_everyone()
        {
            // SelectedResidentId is static, so a value left by an earlier test in the same process
            // would otherwise carry into this one.
            AdminMemorableMomentsMenu.SelectedResidentId = 0;   // a freshly started app: no resident picked in the admin menu yet
            using var phone = LogIn(Admin, "Admin#2024").Run("menu", "tap Smile Gallery");
            Assert.Equal(1, Images(phone));
            phone.Run("tap +", "type ent_Title Summer fair", "tap chooseControl", "Image", "photo.png,photo.png", "tap Add");
            // Both photos from one pick are uploaded, and the toast reports the count.
            Assert.Contains("2 images uploaded successfully.", phone.Toasts);
            Assert.Equal(3, Images(phone));
            // Reference 7 opens the new photo, confirmed by its title.
            phone.Run("tap 7");
            Assert.Contains("Summer fair", phone.Render());
            phone.Run("tap deleteicon.png", "Delete");
            Assert.Contains("Image deleted successfully.", phone.Toasts);
            Assert.Equal(2, Images(phone));

            // The family member also sees 2, so this gallery delete by the admin removed the photo
            // for other users too.
            phone.Run("tap nav.png", "Logout", "type UserName " + Family, "type Password Family#2024", "tap Login", "menu", "tap Smile Gallery");
            Assert.Equal(2, Images(phone));
        }

        [Fact]
        public void Family_browses_downloads_and_hides_a_gallery_photo()
        {
            using var phone = Moments(Family, "Family#2024");
            Assert.IsType<MemorableMoment>(phone.Current);
            phone.Run("tap dashboard.png", "menu", "tap Smile Gallery", "tap 4");
            Assert.Contains("Garden in bloom", phone.Render());
            // The sleep gives the download time to finish before the toast and the single .png in
            // App.FilePath are checked.
            phone.Run("tap downloadicon.png", "sleep 10500");
            Assert.Contains(AppResource.FileDownloadSuccess + " " + App.FilePath, phone.Toasts);
            Assert.Single(Directory.GetFiles(App.FilePath, "*.png"));
            phone.Run("tap deleteicon.png", "Delete");
            Assert.Contains(AppResource.ImageDeleteSuccess, phone.Toasts);
            // After the family member's delete the family member's gallery list shows no records.
            Assert.Contains("No records found", phone.Render());
        }
    }
}
