// Stands in for the web server's tables behind life story, maintenance, memorable moments, the gallery,
// newsletters/menus and the game host (games.json, places.json). Each list is seeded from the seed.json
// key of the same name; what the app posts is kept here. Seeded files (newsletters, gallery images) are
// written to the attachments folder on first use (see Materialize).
using System.Text;
using SmileServer.Endpoints;

namespace SmileServer
{
    public partial class Store
    {
        // Seeded
        public List<LifeStoryQuestion> LifeStoryQuestions { get; set; } = new();
        public List<MaintenanceLocation> MaintenanceLocations { get; set; } = new();
        public List<MaintenanceIssue> MaintenanceIssues { get; set; } = new();
        public List<Newsletter> Newsletters { get; set; } = new();
        public List<GamePage> Games { get; set; } = new();
        public List<Place> Places { get; set; } = new();

        // Seeded and posted
        public List<LifeStoryAnswer> LifeStoryAnswers { get; set; } = new();
        public List<MaintenanceRequest> MaintenanceRequests { get; set; } = new();
        public List<MediaItem> MemorableMoments { get; set; } = new();
        public List<MediaItem> GalleryItems { get; set; } = new();
        /// <summary>Moments and gallery items a user hid for themselves (ids share one range).</summary>
        public List<HiddenItem> HiddenItems { get; set; } = new();

        /// <summary>Writes the seeded base64 files (File) of moments and gallery items and the newsletter texts
        /// (as PDFs) into the attachments folder once; call under Lock.</summary>
        public void Materialize()
        {
            foreach (var m in MemorableMoments.Concat(GalleryItems).Where(m => m.File != null))
            {
                m.Name = this.SaveAttachment(m.File, m.Extension ?? ".png");
                m.File = null;
            }
            foreach (var n in Newsletters.Where(n => n.Attachment == null))
                n.Attachment = this.SaveAttachment(Convert.ToBase64String(ContentAccess.Pdf(n.Title, n.Text)), ".pdf");
        }
    }

    public class LifeStoryQuestion
    {
        public int StoryId { get; set; }
        public string StoryLabel { get; set; }
        public string StoryDescription { get; set; }
        public bool Active { get; set; } = true;
        public int Sequence { get; set; }
        public int? ParentId { get; set; }
        public bool IsStoryTitle { get; set; }
        public int ColumnFormat { get; set; }
    }

    public class LifeStoryAnswer
    {
        /// <summary>The id the app sent as residentId (a division id when a non-Sunrise admin opens the page).</summary>
        public int ResidentId { get; set; }
        public int StoryId { get; set; }
        public string Value { get; set; }
        public int UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }

    public class MaintenanceLocation
    {
        public int Id { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; } = true;
    }

    public class MaintenanceIssue
    {
        public int Id { get; set; }
        public string Issue { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; } = true;
    }

    public class MaintenanceRequest
    {
        public int Id { get; set; }
        /// <summary>0 when an admin files it for the division.</summary>
        public int ResidentId { get; set; }
        public int DivisionId { get; set; }
        public int MaintenanceLocationId { get; set; }
        public int MaintenanceIssueId { get; set; }
        public bool IsActive { get; set; }
        /// <summary>"New" until the community accepts it ("Accepted", "In Progress", "Completed"); only "New" may be changed or removed.</summary>
        public string Status { get; set; }
        public string Comment { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }

    /// <summary>A memorable moment (ResidentId set) or a gallery item (DivisionId set); Name is the stored file.</summary>
    public class MediaItem
    {
        public int Id { get; set; }
        public int FacilityId { get; set; }
        public int DivisionId { get; set; }
        public int ResidentId { get; set; }
        /// <summary>image, music or video.</summary>
        public string ItemType { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        /// <summary>Seed only: base64 content written to the attachments folder on first use.</summary>
        public string File { get; set; }
        public string Extension { get; set; }
    }

    public class HiddenItem
    {
        public int UserId { get; set; }
        public int ItemId { get; set; }
    }

    /// <summary>A newsletter (NewsletterType 1) or a menu (2) of a facility, for one division or all (DivisionId 0).</summary>
    public class Newsletter
    {
        public int NewsLetterId { get; set; }
        public int FacilityId { get; set; }
        public int DivisionId { get; set; }
        public int NewsletterType { get; set; }
        public string Title { get; set; }
        public DateTime Date { get; set; }
        /// <summary>Seed: the text of the PDF written on first use.</summary>
        public string Text { get; set; }
        /// <summary>Stored file name (set by Materialize).</summary>
        public string Attachment { get; set; }
    }

    /// <summary>games.json entry (lowercase names, as the app reads them); Title/Text fill the game page.</summary>
    public class GamePage
    {
        public string name { get; set; }
        public string url { get; set; }
        public string imgurl { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
    }

    /// <summary>places.json entry; lat/lng are strings in the app.</summary>
    public class Place
    {
        public string name { get; set; }
        public string lat { get; set; }
        public string lng { get; set; }
        public string imgurl { get; set; }
    }

    /// <summary>Who may see what, for the routes above, and the small PDF writer for seeded newsletters.</summary>
    public static class ContentAccess
    {
        /// <summary>Residents and family: their own residents; admin and staff: residents of their divisions.</summary>
        public static bool SeesResident(Store store, User user, int residentId)
        {
            var r = store.ResidentById(residentId);
            if (r == null || r.FacilityId != user.FacilityId) return false;
            return user.IsAdmin || user.IsStaff ? user.DivisionIds.Contains(r.DivisionId) : user.ResidentIds.Contains(r.Id);
        }

        /// <summary>Admin and staff: their divisions; others: the divisions of their residents.</summary>
        public static bool SeesDivision(Store store, User user, int divisionId) =>
            user.IsAdmin || user.IsStaff
                ? user.DivisionIds.Contains(divisionId)
                : user.ResidentIds.Select(store.ResidentById).Any(r => r?.DivisionId == divisionId);

        /// <summary>The division an app id (ResidentOrDivisionId) stands for: admin/staff send a division id, others
        /// a resident id, or a division id before a family user picks a resident. 0 if the caller may not see it.</summary>
        public static int DivisionOf(Store store, User user, int id)
        {
            if (!(user.IsAdmin || user.IsStaff) && SeesResident(store, user, id)) return store.ResidentById(id).DivisionId;
            return SeesDivision(store, user, id) ? id : 0;
        }

        /// <summary>A one-page PDF showing a title and text lines (Helvetica).</summary>
        public static byte[] Pdf(string title, string text)
        {
            static string Esc(string s) => s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var lines = new[] { title ?? "" }.Concat((text ?? "").Split('\n')).Select(l => $"({Esc(l.TrimEnd('\r'))}) Tj 0 -20 Td");
            var stream = "BT /F1 12 Tf 72 740 Td " + string.Join(" ", lines) + " ET";
            var objects = new[]
            {
                "<</Type/Catalog/Pages 2 0 R>>",
                "<</Type/Pages/Kids[3 0 R]/Count 1>>",
                "<</Type/Page/Parent 2 0 R/MediaBox[0 0 612 792]/Resources<</Font<</F1 4 0 R>>>>/Contents 5 0 R>>",
                "<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>",
                $"<</Length {Encoding.Latin1.GetByteCount(stream)}>>stream\n{stream}\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
            pdf.Append($"trailer\n<</Size {objects.Length + 1}/Root 1 0 R>>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }
    }
}
