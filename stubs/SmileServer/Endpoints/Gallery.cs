// Stands in for the web server's memorable moments (per resident: images, music, video) and community
// gallery (per division) routes under SmileApi/Smile: GetMemorableMoments[Updated], UploadGalleryUpdated,
// HideMemorableMomentsForUser, GetSmileGallery[Updated], GetGalleryForAdmin[Updated], UploadGalleryForAdmin,
// HideGalleryForUser, DeleteGalleryForAdmin and GetRandomImageFromMMorGallery. Uploaded files go through
// Store.SaveAttachment and are served under {base}Attachments/. Hiding is per user; deleting is for everyone.
namespace SmileServer.Endpoints
{
    public static class Gallery
    {
        public class FileInput
        {
            public string File { get; set; }
            public string Extension { get; set; }
        }

        /// <summary>The app's PostGallaryModel.</summary>
        public class UploadBody
        {
            public int ResidentId { get; set; }
            public int UserId { get; set; }
            public string File { get; set; }
            public string Title { get; set; }
            public string Extension { get; set; }
            public string FileName { get; set; }
            public int DivisionId { get; set; }
            public int FacilityId { get; set; }
            public List<FileInput> Files { get; set; }
        }

        const int DefaultPageSize = 15;

        public static void MapGallery(this WebApplication app)
        {
            var authed = app.SmileApiAuthed();

            // ?residentId=&itemType=image|music|video&pageIndex=1..&totalCount=15
            foreach (var route in new[] { "GetMemorableMoments", "GetMemorableMomentsUpdated" })
                authed.MapGet(route, (HttpContext ctx, Store store) =>
                {
                    var me = ctx.Caller();
                    var req = ctx.Request;
                    var residentId = req.QInt("residentId");
                    var type = req.Q("itemType") ?? "image";
                    lock (store.Lock)
                    {
                        store.Materialize();
                        var items = ContentAccess.SeesResident(store, me, residentId)
                            ? Visible(store, me, store.MemorableMoments).Where(m => m.ResidentId == residentId && string.Equals(m.ItemType, type, StringComparison.OrdinalIgnoreCase))
                            : Enumerable.Empty<MediaItem>();
                        return Replies.Obj(new
                        {
                            BaseUrl = BaseUrl(req),
                            MemorableMoments = Page(items, req).Select(m => new
                            {
                                m.Id,
                                m.Name,
                                Attachment = m.Name,
                                m.Title,
                                m.ExpiryDate,
                                CreatedDate = m.CreatedDate.ToString("s"),
                                m.FacilityId,
                                IsActive = true,
                            }).ToList(),
                        });
                    }
                });

            // One memorable moment per file for body.ResidentId; the type follows the extension.
            authed.MapPost("UploadGalleryUpdated", (UploadBody body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var files = FilesOf(body);
                if (files.Count == 0) return Replies.GW(null, 400, "Please choose a file to upload.");
                if (string.IsNullOrWhiteSpace(body.Title)) return Replies.GW(null, 400, "Please enter a title.");
                lock (store.Lock)
                {
                    if (!ContentAccess.SeesResident(store, me, body.ResidentId)) return Replies.GW(null, 403, "You cannot upload for this resident.");
                    var resident = store.ResidentById(body.ResidentId);
                    try { store.MemorableMoments.AddRange(files.Select(f => NewItem(store, me, f, body.Title, resident.FacilityId, resident.DivisionId, resident.Id)).ToList()); }
                    catch (FormatException) { return Replies.GW(null, 400, "The file could not be read."); }
                }
                return Replies.GW(new { Message = files.Count == 1 ? "File uploaded successfully." : $"{files.Count} files uploaded successfully.", IsUpdated = true });
            });

            // Non-admin gallery: ?facilityId=&itemType=image&pageIndex=&totalCount=&divisionId= (divisionId 0: all the caller's divisions).
            foreach (var route in new[] { "GetSmileGallery", "GetSmileGalleryUpdated" })
                authed.MapGet(route, (HttpContext ctx, Store store) =>
                {
                    var me = ctx.Caller();
                    var req = ctx.Request;
                    var facilityId = req.QInt("facilityId", me.FacilityId);
                    var divisionId = req.QInt("divisionId");
                    var type = req.Q("itemType") ?? "image";
                    lock (store.Lock)
                    {
                        store.Materialize();
                        var items = Visible(store, me, store.GalleryItems).Where(g =>
                            g.FacilityId == facilityId && facilityId == me.FacilityId &&
                            string.Equals(g.ItemType, type, StringComparison.OrdinalIgnoreCase) &&
                            (divisionId > 0 ? g.DivisionId == divisionId : true) &&
                            ContentAccess.SeesDivision(store, me, g.DivisionId));
                        return Replies.Obj(new { BaseUrl = BaseUrl(req), SmileGallery = Page(items, req).Select(GalleryItem).ToList() });
                    }
                });

            // Admin gallery: ?divisionId=&pageIndex=&totalCount=. Sunrise (Updated) wraps {Result:[..], BaseUrl}; the other is the bare list.
            authed.MapGet("GetGalleryForAdmin", (HttpContext ctx, Store store) =>
            {
                lock (store.Lock) return Replies.GW(AdminPage(store, ctx));
            });
            authed.MapGet("GetGalleryForAdminUpdated", (HttpContext ctx, Store store) =>
            {
                lock (store.Lock) return Replies.GW(new { Result = AdminPage(store, ctx), BaseUrl = BaseUrl(ctx.Request) });
            });

            // One gallery item per file for body.DivisionId (the admin's ResidentOrDivisionId).
            authed.MapPost("UploadGalleryForAdmin", (UploadBody body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                if (!me.IsAdmin && !me.IsStaff) return Replies.GW(null, 403, "Only the community can add to the gallery.");
                var files = FilesOf(body);
                if (files.Count == 0) return Replies.GW(null, 400, "Please choose a file to upload.");
                if (string.IsNullOrWhiteSpace(body.Title)) return Replies.GW(null, 400, "Please enter a title.");
                lock (store.Lock)
                {
                    var division = store.DivisionById(body.DivisionId);
                    if (division == null || !me.DivisionIds.Contains(division.Id)) return Replies.GW(null, 403, "You cannot upload to this division.");
                    try { store.GalleryItems.AddRange(files.Select(f => NewItem(store, me, f, body.Title, division.FacilityId, division.Id, 0)).ToList()); }
                    catch (FormatException) { return Replies.GW(null, 400, "The file could not be read."); }
                }
                return Replies.GW(new { Message = files.Count == 1 ? "Image uploaded successfully." : $"{files.Count} images uploaded successfully.", IsUpdated = true });
            });

            // ?userId=&itemIds=1,2: hidden for the caller only. The app only checks for a non-empty body.
            foreach (var route in new[] { "HideMemorableMomentsForUser", "HideGalleryForUser" })
                authed.MapGet(route, (HttpContext ctx, Store store) =>
                {
                    var me = ctx.Caller();
                    var ids = ctx.Request.QInts("itemIds");
                    lock (store.Lock)
                    {
                        var visible = Visible(store, me, store.MemorableMoments.Concat(store.GalleryItems))
                            .Where(m => ids.Contains(m.Id) && (m.ResidentId > 0 ? ContentAccess.SeesResident(store, me, m.ResidentId) : ContentAccess.SeesDivision(store, me, m.DivisionId)))
                            .ToList();
                        foreach (var m in visible) store.HiddenItems.Add(new HiddenItem { UserId = me.Id, ItemId = m.Id });
                        return Replies.Bool(visible.Count > 0);
                    }
                });

            // ?galleryId=: removed for everyone (admin/staff of the item's division).
            authed.MapGet("DeleteGalleryForAdmin", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var id = ctx.Request.QInt("galleryId");
                lock (store.Lock)
                {
                    var item = store.GalleryItems.Concat(store.MemorableMoments).FirstOrDefault(g => g.Id == id);
                    if (item == null) return Replies.GW(new { Message = "This item no longer exists.", IsUpdated = false }, 404, "This item no longer exists.");
                    if (!(me.IsAdmin || me.IsStaff) || !me.DivisionIds.Contains(item.DivisionId))
                        return Replies.GW(new { Message = "You cannot delete this item.", IsUpdated = false }, 403, "You cannot delete this item.");
                    store.GalleryItems.Remove(item);
                    store.MemorableMoments.Remove(item);
                    store.HiddenItems.RemoveAll(h => h.ItemId == id);
                    return Replies.GW(new { Message = "Image deleted successfully.", IsUpdated = true });
                }
            });

            // ?residentId=&facilityId=: a random image from the resident's moments or their division's gallery (null: the app's own image).
            authed.MapGet("GetRandomImageFromMMorGallery", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var id = ctx.Request.QInt("residentId");
                lock (store.Lock)
                {
                    store.Materialize();
                    var divisionId = ContentAccess.DivisionOf(store, me, id);
                    var images = Visible(store, me, store.MemorableMoments.Concat(store.GalleryItems)).Where(m =>
                        string.Equals(m.ItemType, "image", StringComparison.OrdinalIgnoreCase) &&
                        (m.ResidentId > 0 ? m.ResidentId == id && ContentAccess.SeesResident(store, me, id) : divisionId > 0 && m.DivisionId == divisionId)).ToList();
                    var pick = images.Count == 0 ? null : images[Random.Shared.Next(images.Count)];
                    return Replies.Obj(new { MEMORABLEMOMENT = pick == null ? null : new { pick.Id, pick.Name, pick.Title } });
                }
            });
        }

        static string BaseUrl(HttpRequest req) => req.AppBase() + "Attachments/";

        static IEnumerable<MediaItem> Visible(Store store, User me, IEnumerable<MediaItem> items) =>
            items.Where(m => !store.HiddenItems.Any(h => h.UserId == me.Id && h.ItemId == m.Id));

        /// <summary>Newest first, page pageIndex (1-based) of totalCount items.</summary>
        static IEnumerable<MediaItem> Page(IEnumerable<MediaItem> items, HttpRequest req)
        {
            var size = req.QInt("totalCount", DefaultPageSize);
            if (size <= 0) size = DefaultPageSize;
            var index = Math.Max(1, req.QInt("pageIndex", 1));
            return items.OrderByDescending(m => m.CreatedDate).ThenByDescending(m => m.Id).Skip((index - 1) * size).Take(size);
        }

        static List<object> AdminPage(Store store, HttpContext ctx)
        {
            var me = ctx.Caller();
            var divisionId = ctx.Request.QInt("divisionId");
            store.Materialize();
            var items = me.IsAdmin || me.IsStaff
                ? Visible(store, me, store.GalleryItems).Where(g => g.DivisionId == divisionId && me.DivisionIds.Contains(divisionId))
                : Enumerable.Empty<MediaItem>();
            return Page(items, ctx.Request).Select(GalleryItem).ToList();
        }

        /// <summary>The app's SmileGalleryModel item: admins read the file from Attachment, others from Name.</summary>
        static object GalleryItem(MediaItem g) => new { g.Id, g.Name, g.Title, Attachment = g.Name, g.DivisionId };

        static List<FileInput> FilesOf(UploadBody body)
        {
            var files = (body?.Files ?? new List<FileInput>()).Where(f => !string.IsNullOrEmpty(f?.File)).ToList();
            if (files.Count == 0 && !string.IsNullOrEmpty(body?.File)) files.Add(new FileInput { File = body.File, Extension = body.Extension });
            foreach (var f in files) f.Extension ??= body.Extension ?? ".png";
            return files;
        }

        static MediaItem NewItem(Store store, User me, FileInput f, string title, int facilityId, int divisionId, int residentId)
        {
            var now = DateTime.Now;
            return new MediaItem
            {
                Id = store.NewId(),
                FacilityId = facilityId,
                DivisionId = divisionId,
                ResidentId = residentId,
                ItemType = TypeOf(f.Extension),
                Name = store.SaveAttachment(f.File, f.Extension) ?? throw new FormatException(),
                Title = title.Trim(),
                CreatedBy = me.Id,
                CreatedDate = now,
                ExpiryDate = now.AddYears(1),
            };
        }

        static string TypeOf(string extension) => extension?.Trim().TrimStart('.').ToLowerInvariant() switch
        {
            "mp3" or "wav" or "amr" or "m4a" or "aac" => "music",
            "mp4" or "mov" or "3gp" or "m4v" => "video",
            _ => "image",
        };
    }
}
