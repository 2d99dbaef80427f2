// Stands in for the web server's upload folder and its media URLs: base64 files posted with messages
// (and gallery, moments, profile photos) are written to a folder of this server instance, and served
// at {base}Attachments/{name} and {base}resizeImage/{b64 folder}/{w}/{h}/{name} (returned unchanged).
using Microsoft.AspNetCore.StaticFiles;

namespace SmileServer
{
    public partial class Store
    {
        string attachmentFolder;

        /// <summary>This server's upload folder (a fresh temporary folder per store).</summary>
        public string AttachmentFolder()
        {
            lock (Lock)
            {
                if (attachmentFolder == null)
                {
                    attachmentFolder = Path.Combine(Path.GetTempPath(), "SmileServer", "attachments-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(attachmentFolder);
                }
                return attachmentFolder;
            }
        }
    }

    public static class Attachments
    {
        /// <summary>A posted file as the app sends it: {"File": base64, "Extension": ".png"}.</summary>
        public class FileInput
        {
            public string File { get; set; }
            public string Extension { get; set; }
        }

        /// <summary>Writes the decoded file and returns its stored name (e.g. "3f2a….png"), or null when
        /// the text is empty or not base64. A "data:...;base64," prefix is accepted; no extension means ".png".</summary>
        public static string SaveAttachment(this Store store, string base64, string extension)
        {
            if (string.IsNullOrWhiteSpace(base64)) return null;
            var comma = base64.IndexOf(',');
            if (base64.StartsWith("data:") && comma > 0) base64 = base64[(comma + 1)..];
            byte[] bytes;
            try { bytes = Convert.FromBase64String(base64.Trim()); }
            catch (FormatException) { return null; }
            var ext = new string((extension ?? "").Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
            var name = Guid.NewGuid().ToString("N") + "." + (ext.Length == 0 ? "png" : ext);
            File.WriteAllBytes(Path.Combine(store.AttachmentFolder(), name), bytes);
            return name;
        }

        /// <summary>Full path of a stored file, or null if there is none by that name.</summary>
        public static string AttachmentPath(this Store store, string name)
        {
            name = Path.GetFileName(name ?? "");
            if (name.Length == 0 || name.StartsWith('.')) return null;
            var path = Path.Combine(store.AttachmentFolder(), name);
            return File.Exists(path) ? path : null;
        }

        /// <summary>{base}Attachments/ as the replies give it (BaseUrl).</summary>
        public static string AttachmentsBase(this HttpRequest req) => req.AppBase() + "Attachments/";

        static readonly FileExtensionContentTypeProvider Types = new();

        static IResult Serve(Store store, string name)
        {
            var path = store.AttachmentPath(name);
            if (path == null) return Results.NotFound();
            if (!Types.TryGetContentType(path, out var type)) type = "application/octet-stream";
            return Results.File(path, type);
        }

        public static void MapAttachments(this WebApplication app)
        {
            app.MapGet("Attachments/{name}", (string name, Store store) => Serve(store, name));
            // resizeImage/{base64 of the folder or CDN URL}/{w}/{h}/{file}: the file is returned as stored.
            app.MapGet("resizeImage/{**rest}", (string rest, Store store) => Serve(store, rest?.Split('/').Last()));
        }
    }
}
