// Stands in for the app's web server: the sites host (api/getsites, api/GetMobileAppVersions) and every
// community's SmileApi/Smile/... routes, served from one in-memory store on 127.0.0.1.
// A community's base URL is {server}/c/{subdomain}; the prefix is stripped here and remembered per request.
using System.Text.RegularExpressions;
using SmileServer;
using SmileServer.Endpoints;

var app = SmileServerHost.Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080");
Console.WriteLine($"SmileServer listening on {app.BaseAddress()}");
app.WaitForShutdown();

namespace SmileServer
{
    public static class SmileServerHost
    {
        /// <summary>Builds and starts a server with its own store; port 0 picks a free port (see BaseAddress).</summary>
        public static WebApplication Start(string url = "http://127.0.0.1:0", string seedPath = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = Array.Empty<string>(),
                ContentRootPath = AppContext.BaseDirectory,
            });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            // SendEmail error reports carry whole reply bodies in the query string.
            builder.WebHost.ConfigureKestrel(k =>
            {
                k.Limits.MaxRequestLineSize = 1 << 20;
                k.Limits.MaxRequestBufferSize = 4 << 20;
                k.Limits.MaxRequestHeadersTotalSize = 2 << 20;
            });
            builder.Services.ConfigureHttpJsonOptions(o => Replies.Configure(o.SerializerOptions));
            builder.Services.AddSingleton(Store.Load(seedPath ?? Store.DefaultSeedPath));

            var app = builder.Build();
            app.Use(NormalizeRequest);
            app.UseRouting();

            app.MapSites();
            app.MapAccount();
            app.MapProfile();
            app.MapActivities();
            app.MapCheckIns();
            app.MapCounts();
            app.MapAttachments();
            app.MapLifeStory();
            app.MapMaintenance();
            app.MapGallery();
            app.MapContent();
            app.MapMessaging();
            app.MapGroups();
            app.MapDirectories();

            app.StartAsync().Wait();
            return app;
        }

        /// <summary>The address the server actually listens on, e.g. http://127.0.0.1:41234 (no trailing slash).</summary>
        public static string BaseAddress(this WebApplication app) => app.Urls.First().TrimEnd('/');

        static readonly Regex Slashes = new("/{2,}");
        static readonly Regex CommunityPrefix = new("^/c/([^/]+)(/.*)?$", RegexOptions.IgnoreCase);

        // Before routing: collapse "//", move "/c/{subdomain}" into PathBase (remembering the community),
        // and trim trailing spaces of query values (the app sends e.g. "groupId=5 ").
        static async Task NormalizeRequest(HttpContext ctx, Func<Task> next)
        {
            var req = ctx.Request;
            var path = Slashes.Replace(req.Path.Value ?? "/", "/");
            var m = CommunityPrefix.Match(path);
            if (m.Success)
            {
                var community = ctx.RequestServices.GetRequiredService<Store>().CommunityBySubDomain(m.Groups[1].Value);
                if (community == null)
                {
                    ctx.Response.StatusCode = 404;
                    await ctx.Response.WriteAsync("Unknown community");
                    return;
                }
                ctx.Items[Replies.CommunityKey] = community;
                req.PathBase = req.PathBase.Add("/c/" + m.Groups[1].Value);
                path = m.Groups[2].Success ? m.Groups[2].Value : "/";
            }
            req.Path = path;
            if (req.Query.Count > 0)
                req.Query = new QueryCollection(req.Query.ToDictionary(
                    q => q.Key,
                    q => new Microsoft.Extensions.Primitives.StringValues(q.Value.Select(v => v?.TrimEnd(' ')).ToArray())));
            await next();
        }
    }
}
