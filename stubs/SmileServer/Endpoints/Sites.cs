// Stands in for the sites host (api/getsites, api/GetMobileAppVersions) and the community-wide
// SmileApi/Smile settings routes: dashboard menus, site settings, message modules, review link, and
// the SendEmail error report every failed GenericWrapper call fires.
namespace SmileServer.Endpoints
{
    public static class Sites
    {
        public static void MapSites(this WebApplication app)
        {
            // A JSON string literal wrapping the array: the app strips every "\" and drops the outer quotes.
            app.MapGet("/api/GetMobileAppVersions", (Store store) =>
            {
                string inner;
                lock (store.Lock) inner = Replies.Serialize(store.AppVersions);
                return Replies.Raw("\"" + inner.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
            });

            // Each community gets its own base URL on this server: {server}/c/{subdomain} (no trailing slash).
            app.MapGet("/api/getsites", (HttpRequest req, Store store) =>
            {
                lock (store.Lock)
                    return Replies.Value(store.Communities.Select(c => new
                    {
                        c.Name,
                        c.SubDomain,
                        Url = $"{req.ServerBase()}/c/{c.SubDomain}",
                        c.Logo,
                        c.LogoPath,
                        c.SourceCode,
                    }).ToList());
            });

            var open = app.SmileApi();
            var authed = app.SmileApiAuthed();

            open.MapGet("GetDashboardSettingsV2", (HttpContext ctx, Store store) =>
            {
                var siteName = ctx.Request.Q("siteName");
                var c = siteName != null ? store.CommunityBySiteName(siteName) : ctx.Community();
                if (c == null) return Replies.GW(null, 404, "Unknown site " + siteName);
                lock (store.Lock)
                    return Replies.GW(new { c.SiteName, RoleMenus = c.RoleMenus.ToList() });
            });

            authed.MapGet("GetSiteSettings", (HttpContext ctx, Store store) =>
            {
                var c = store.CommunityById(ctx.Request.QInt("facilityId", ctx.Caller().FacilityId));
                if (c == null) return Replies.GW(null, 404, "Unknown facility");
                lock (store.Lock) return Replies.GW(c.Settings);
            });

            authed.MapGet("GetMessageModules", (Store store) =>
            {
                lock (store.Lock) return Replies.GW(store.MessageModules.ToList());
            });

            authed.MapGet("GetReviewLink", (HttpContext ctx, Store store) =>
            {
                var user = store.UserById(ctx.Request.QInt("userId", ctx.Caller().Id)) ?? ctx.Caller();
                var c = store.CommunityById(user.FacilityId);
                lock (store.Lock) return Replies.Obj(new { ReviewLink = c?.ReviewLink });
            });

            open.MapGet("SendEmail", (HttpRequest req, Store store) =>
            {
                var report = new ErrorReport
                {
                    Subject = req.Q("subject"),
                    Body = req.Q("body"),
                    To = req.Q("to"),
                    Cc = req.Q("cc"),
                    Bcc = req.Q("bcc"),
                    Time = DateTime.Now,
                };
                lock (store.Lock) store.ErrorReports.Add(report);
                return Replies.Text("Email sent");
            });
        }
    }
}
