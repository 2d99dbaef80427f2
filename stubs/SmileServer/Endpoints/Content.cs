// Stands in for the web server's newsletters and menus route (SmileApi/Smile/GetMenusAndNewsletterUpdated,
// seeded Newsletters served as PDFs under {base}Attachments/) and for the game host (smilesites.example):
// /games.json, /places.json, the game pages /games/{page} and the street view template /games/smilestreetView.html,
// all at the server root (the app's Game_place_BaseUrl / GameUrl settings point there).
using System.Globalization;
using System.Net;

namespace SmileServer.Endpoints
{
    public static class Content
    {
        static readonly CultureInfo En = CultureInfo.GetCultureInfo("en-US");

        public static void MapContent(this WebApplication app)
        {
            var authed = app.SmileApiAuthed();

            // ?divisionId= carries ResidentOrDivisionId: a division for admin/staff, a resident for the others.
            authed.MapGet("GetMenusAndNewsletterUpdated", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var req = ctx.Request;
                lock (store.Lock)
                {
                    store.Materialize();
                    var divisionId = ContentAccess.DivisionOf(store, me, req.QInt("divisionId"));
                    var sunrise = store.CommunityById(me.FacilityId)?.IsSunrise == true;
                    var items = store.Newsletters
                        .Where(n => n.FacilityId == me.FacilityId && (n.DivisionId == 0 || n.DivisionId == divisionId))
                        .OrderByDescending(n => n.Date).ThenByDescending(n => n.NewsLetterId)
                        .Select(n => new
                        {
                            n.NewsLetterId,
                            NewsLetterDate = n.Date.ToString("s"),
                            NewsLetterDateToString = n.Date.ToString("MMMM yyyy", En),
                            CreatedBy = 0,
                            CreatedDate = n.Date.ToString("s"),
                            // Sunrise reads an absolute URL; the others prefix {base}Attachments/ themselves.
                            Attachment = sunrise ? req.AppBase() + "Attachments/" + n.Attachment : n.Attachment,
                            MonthId = n.Date.Month,
                            YearId = n.Date.Year,
                            Months = Array.Empty<object>(),
                            Years = Array.Empty<object>(),
                            n.Title,
                            n.NewsletterType,
                            NewsletterTypes = n.NewsletterType,
                            n.DivisionId,
                            n.FacilityId,
                            IsRemoved = false,
                        }).ToList();
                    return Replies.Obj(new
                    {
                        NewsLetters = items.Where(n => n.NewsletterType == 1).ToList(),
                        Menus = items.Where(n => n.NewsletterType == 2).ToList(),
                    });
                }
            });

            app.MapGet("/games.json", (Store store) =>
            {
                lock (store.Lock) return Replies.Value(store.Games.Select(g => new { g.name, g.url, g.imgurl }).ToList());
            });

            app.MapGet("/places.json", (Store store) =>
            {
                lock (store.Lock) return Replies.Value(store.Places.ToList());
            });

            // The app fills [lati], " [long]", "heading: 165" and "pitch: 0" before showing it.
            app.MapGet("/games/smilestreetView.html", () => Html(StreetView));

            app.MapGet("/games/{page}", (string page, Store store) =>
            {
                GamePage game;
                lock (store.Lock) game = store.Games.FirstOrDefault(g => string.Equals(g.url, "/games/" + page, StringComparison.OrdinalIgnoreCase));
                if (game == null) return Results.NotFound();
                var title = WebUtility.HtmlEncode(game.Title ?? game.name);
                return Html($"<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\">" +
                    $"<title>{title}</title></head>\n<body><h1>{title}</h1>\n<p>{WebUtility.HtmlEncode(game.Text ?? "")}</p></body></html>\n");
            });
        }

        static IResult Html(string html) => Results.Content(html, "text/html; charset=utf-8");

        const string StreetView = """
            <!DOCTYPE html>
            <html><head><meta charset="utf-8"><meta name="viewport" content="width=device-width, initial-scale=1"><title>Street View</title></head>
            <body><div id="pano"></div>
            <script>
            var position = { lat: [lati], lng: [long] };
            var pov = { heading: 165, pitch: 0 };
            document.getElementById('pano').textContent = 'Street view at ' + position.lat + ', ' + position.lng +
                ' (heading ' + pov.heading + ', pitch ' + pov.pitch + ')';
            </script>
            </body></html>
            """;
    }
}
