// Stands in for the web server's reply and request conventions as the app parses them: the
// GenericWrapper envelope, bare JSON objects (the app splices "Status" in after the first "{"),
// plain text, literal true/false; the caller from the AuthenticationToken header; lenient dates.
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SmileServer
{
    public static class Replies
    {
        public const string CommunityKey = "Community";
        public const string CallerKey = "Caller";

        /// <summary>PascalCase names (PropertyNamingPolicy null), case-insensitive reads, local dates without offset.</summary>
        public static readonly JsonSerializerOptions Json = Configure(new JsonSerializerOptions(JsonSerializerDefaults.Web));

        public static JsonSerializerOptions Configure(JsonSerializerOptions o)
        {
            o.PropertyNamingPolicy = null;
            o.PropertyNameCaseInsensitive = true;
            o.Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            o.Converters.Add(new LocalDateConverter());
            return o;
        }

        public static string Serialize(object value) => JsonSerializer.Serialize(value, Json);

        /// <summary>GenericWrapper reply: {"Result":..,"StatusCode":..,"ExceptionDetail":null,"Errors":..,"DisplayMessage":..,"TimeStamp":..}, always HTTP 200.
        /// To show the user an error, pass statusCode != 200 and a displayMessage.</summary>
        public static IResult GW(object result, int statusCode = 200, string displayMessage = null, object errors = null) =>
            Raw(Serialize(new GenericWrapper { Result = result, StatusCode = statusCode, DisplayMessage = displayMessage, Errors = errors, TimeStamp = DateTime.Now }));

        /// <summary>A bare JSON object starting exactly with "{" (no BOM). Never put a "Status" member in it
        /// unless you mean to override the app's injected "Success".</summary>
        public static IResult Obj(object value, int httpStatus = 200)
        {
            var json = Serialize(value);
            if (!json.StartsWith('{')) throw new InvalidOperationException("Obj replies must be JSON objects");
            return Raw(json, httpStatus);
        }

        /// <summary>Any JSON value as is (arrays, e.g. getsites).</summary>
        public static IResult Value(object value, int httpStatus = 200) => Raw(Serialize(value), httpStatus);

        /// <summary>Exactly "true" or "false" (what the app's bool replies test for).</summary>
        public static IResult Bool(bool value) => Raw(value ? "true" : "false");

        /// <summary>Plain text (ForgotPassword shows it in an alert).</summary>
        public static IResult Text(string text, int httpStatus = 200) =>
            Results.Content(text ?? "", "text/plain; charset=utf-8", Utf8, httpStatus);

        public static IResult Raw(string json, int httpStatus = 200) =>
            Results.Content(json, "application/json; charset=utf-8", Utf8, httpStatus);

        static readonly Encoding Utf8 = new UTF8Encoding(false);

        public static IResult Unauthorized() => Results.StatusCode(401);

        // ---- request side ----

        /// <summary>The community of the /c/{subdomain} prefix, or null when the request came without one.</summary>
        public static Community Community(this HttpContext ctx) => ctx.Items[CommunityKey] as Community;

        /// <summary>The logged-in user, set by RequireCaller (null on anonymous routes).</summary>
        public static User Caller(this HttpContext ctx) => ctx.Items[CallerKey] as User;

        /// <summary>The user whose token is in the AuthenticationToken header (first comma-separated value),
        /// provided the UserId header (if any) agrees and the user belongs to the community prefix (if any); else null.</summary>
        public static User ResolveCaller(this HttpContext ctx)
        {
            var store = ctx.RequestServices.GetRequiredService<Store>();
            var user = store.UserByToken(FirstHeader(ctx, "AuthenticationToken"));
            if (user == null) return null;
            var uid = FirstHeader(ctx, "UserId");
            if (!string.IsNullOrEmpty(uid) && uid != user.Id.ToString()) return null;
            var community = ctx.Community();
            if (community != null && community.Id != user.FacilityId) return null;
            return user;
        }

        static string FirstHeader(HttpContext ctx, string name) =>
            ctx.Request.Headers[name].ToString().Split(',')[0].Trim();

        /// <summary>Route filter: 401 unless ResolveCaller finds the user; then ctx.Caller() returns it.
        /// Use on a group: app.MapGroup("SmileApi/Smile").RequireCaller().</summary>
        public static TBuilder RequireCaller<TBuilder>(this TBuilder builder) where TBuilder : IEndpointConventionBuilder =>
            builder.AddEndpointFilter(async (fc, next) =>
            {
                var user = fc.HttpContext.ResolveCaller();
                if (user == null) return Unauthorized();
                fc.HttpContext.Items[CallerKey] = user;
                return await next(fc);
            });

        /// <summary>Routes of the app's SmileApi/Smile/... that need no login.</summary>
        public static RouteGroupBuilder SmileApi(this IEndpointRouteBuilder app) => app.MapGroup("SmileApi/Smile");

        /// <summary>Routes of SmileApi/Smile/... that need a valid AuthenticationToken (401 otherwise).</summary>
        public static RouteGroupBuilder SmileApiAuthed(this IEndpointRouteBuilder app) => app.MapGroup("SmileApi/Smile").RequireCaller();

        /// <summary>Server root as seen by the caller, e.g. http://127.0.0.1:5080 (no trailing slash).</summary>
        public static string ServerBase(this HttpRequest req) => $"{req.Scheme}://{req.Host}";

        /// <summary>The app's BaseUrl for this request, e.g. http://127.0.0.1:5080/c/sunriseoaks/ (with trailing slash).</summary>
        public static string AppBase(this HttpRequest req) => $"{req.Scheme}://{req.Host}{req.PathBase}/";

        /// <summary>Query value (already trimmed of trailing spaces), or null.</summary>
        public static string Q(this HttpRequest req, string name)
        {
            var v = req.Query[name].ToString();
            return string.IsNullOrEmpty(v) ? null : v;
        }

        public static int QInt(this HttpRequest req, string name, int fallback = 0) =>
            int.TryParse(req.Q(name)?.Trim(), out var n) ? n : fallback;

        /// <summary>"True"/"False"/"1"/"0".</summary>
        public static bool QBool(this HttpRequest req, string name, bool fallback = false)
        {
            var v = req.Q(name)?.Trim();
            if (bool.TryParse(v, out var b)) return b;
            return v == "1" || (v != "0" && fallback);
        }

        /// <summary>Comma-separated ids such as "12,15" (empty entries skipped).</summary>
        public static List<int> QInts(this HttpRequest req, string name) =>
            (req.Q(name) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(s => int.TryParse(s, out var n) ? n : (int?)null).Where(n => n != null).Select(n => n.Value).ToList();

        public static DateTime? QDate(this HttpRequest req, string name) => Dates.Parse(req.Q(name));
    }

    public class GenericWrapper
    {
        public object Result { get; set; }
        public int StatusCode { get; set; }
        public object ExceptionDetail { get; set; }
        public object Errors { get; set; }
        public string DisplayMessage { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    public static class Dates
    {
        static readonly string[] Formats =
        {
            "dd-MMM-yyyy", "d-MMM-yyyy", "dd-MMM-yyyy HH:mm", "dd-MMM-yyyy hh:mm tt",
            "MM/dd/yyyy", "M/d/yyyy", "MM/dd/yyyy HH:mm:ss", "M/d/yyyy h:mm:ss tt", "MM/dd/yyyy hh:mm:ss tt",
            "yyyy-M-d", "yyyy-MM-dd", "yyyy-M-d HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
            "yyyy-MM-dd HH:mm:ss", "MM.dd.yyyy", "MM-dd-yyyy",
        };

        /// <summary>dd-MMM-yyyy (en-US months), MM/dd/yyyy, yyyy-M-d, ISO (an offset is converted to local time); null if none fits.</summary>
        public static DateTime? Parse(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            s = s.Trim();
            var en = CultureInfo.GetCultureInfo("en-US");
            if (DateTime.TryParseExact(s, Formats, en, DateTimeStyles.AllowWhiteSpaces, out var d)) return d;
            if (DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var o) && HasOffset(s))
                return o.LocalDateTime;
            if (DateTime.TryParse(s, en, DateTimeStyles.AllowWhiteSpaces, out d)) return d;
            return null;
        }

        static bool HasOffset(string s) => s.EndsWith('Z') || System.Text.RegularExpressions.Regex.IsMatch(s, @"T.*[+-]\d\d:?\d\d$");

        /// <summary>How the app's query dates look: 05-Mar-2024.</summary>
        public static string ForApi(DateTime d) => d.ToString("dd-MMM-yyyy", CultureInfo.GetCultureInfo("en-US"));
    }

    /// <summary>Writes DateTime as local ISO without offset (2024-03-05T10:00:00); reads any format Dates.Parse accepts.</summary>
    public class LocalDateConverter : JsonConverter<DateTime>
    {
        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            Dates.Parse(reader.GetString()) ?? throw new JsonException("Unreadable date");

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) =>
            writer.WriteStringValue(value.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture));
    }
}
