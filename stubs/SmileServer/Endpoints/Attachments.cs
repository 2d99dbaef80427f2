// Stands in for the web server's file store: uploads arrive as base64 and are kept in a per-server temp
// folder, served back unchanged under {base}Attachments/{name} and {base}resizeImage/{b64 folder}/{w}/{h}/{name}
// (no resizing: the file as stored).
using Microsoft.AspNetCore.StaticFiles;

namespace SmileServer
{
    public partial class Store
    {
        string attachmentDir;

        /// <summary>This server's attachments folder (created on first use under the temp folder).</summary>
        public string AttachmentDir
        {
            get
            {
                if (attachmentDir == null)
                {
                    attachmentDir = Path.Combine(Path.GetTempPath(), "SmileServer-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(attachmentDir);
                }
                return attachmentDir;
            }
        }

        /// <summary>Removes the attachments folder (when the server stops).</summary>
        public void DeleteAttachmentDir()
        {
            if (attachmentDir != null && Directory.Exists(attachmentDir)) Directory.Delete(attachmentDir, true);
        }
    }
}

namespace SmileServer.Endpoints
{
    public static class Attachments
    {
        static readonly FileExtensionContentTypeProvider Types = new();

        /// <summary>Stores a base64 file (a "data:...;base64," prefix is allowed) and returns its new file name, e.g. 3f2a...c1.png.</summary>
        public static string SaveAttachment(this Store store, string base64, string extension)
        {
            var data = base64 ?? "";
            var comma = data.IndexOf(',');
            if (data.StartsWith("data:") && comma > 0) data = data[(comma + 1)..];
            var ext = string.IsNullOrWhiteSpace(extension) ? "" : "." + extension.Trim().TrimStart('.').ToLowerInvariant();
            var name = Guid.NewGuid().ToString("N") + ext;
            File.WriteAllBytes(Path.Combine(store.AttachmentDir, name), Convert.FromBase64String(data));
            return name;
        }

        public static void MapAttachments(this WebApplication app)
        {
            app.MapGet("/Attachments/{name}", (string name, Store store) => Serve(store, name));
            // The folder segment is base64 and may itself contain "/", so the file is the last segment.
            app.MapGet("/resizeImage/{**rest}", (string rest, Store store) => Serve(store, rest?.Split('/').Last()));
            var store = app.Services.GetRequiredService<Store>();
            app.Lifetime.ApplicationStopped.Register(store.DeleteAttachmentDir);
        }

        static IResult Serve(Store store, string name)
        {
            name = Uri.UnescapeDataString(name ?? "");
            if (name.Length == 0 || name != Path.GetFileName(name)) return Results.NotFound();
            var path = Path.Combine(store.AttachmentDir, name);
            if (!File.Exists(path)) return Results.NotFound();
            return Results.File(path, Types.TryGetContentType(name, out var type) ? type : "application/octet-stream");
        }
    }
}
