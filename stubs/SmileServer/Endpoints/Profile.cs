// Stands in for the web server's profile routes under SmileApi/Smile: GetUserDetails / GetUserDetailsUpdated
// (the caller's own profile) and UpdateUser (e-mail, phone, about-me, message preference, profile photo).
namespace SmileServer.Endpoints
{
    public static class Profile
    {
        /// <summary>The app's UserProfileModel as posted (the fields the server keeps).</summary>
        public class UpdateUserRequest
        {
            public int UserId { get; set; }
            public string Email { get; set; }
            public string MobileNumber { get; set; }
            public string AboutMe { get; set; }
            public int EmailNotificationId { get; set; }
            public string ImageFile { get; set; }
            public string Extension { get; set; }
        }

        public static void MapProfile(this WebApplication app)
        {
            var authed = app.SmileApiAuthed();

            IResult Details(HttpContext ctx, Store store)
            {
                var me = ctx.Caller();
                var userId = ctx.Request.QInt("userId", me.Id);
                if (userId != me.Id) return Replies.Obj(new { Status = "You can only read your own profile." });
                lock (store.Lock)
                    return Replies.Obj(new
                    {
                        UserId = me.Id,
                        UserName = me.Name,
                        me.Email,
                        MobileNumber = new string((me.Phone ?? "").Where(char.IsDigit).ToArray()),
                        me.AboutMe,
                        me.ProfilePath,
                        EmailNotification = store.EmailNotifications.TryGetValue(me.Id, out var pref) ? pref : 0,
                        store.MessagePreferences,
                        BaseUrl = ctx.Request.AppBase() + "Attachments/",
                    });
            }
            authed.MapGet("GetUserDetails", Details);
            authed.MapGet("GetUserDetailsUpdated", Details);

            authed.MapPost("UpdateUser", (UpdateUserRequest body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                if (body == null || (body.UserId != 0 && body.UserId != me.Id))
                    return Replies.Obj(new { Message = "You can only change your own profile." });
                var phone = new string((body.MobileNumber ?? "").Where(char.IsDigit).ToArray());
                if (phone.Length != 0 && phone.Length != 10 && phone.Length != 11)
                    return Replies.Obj(new { Message = "The mobile number must have 10 digits." });
                if (string.IsNullOrWhiteSpace(body.Email) || !body.Email.Contains('@'))
                    return Replies.Obj(new { Message = "A valid e-mail address is required." });
                string photo = null;
                if (!string.IsNullOrEmpty(body.ImageFile))
                {
                    photo = store.SaveAttachment(body.ImageFile, body.Extension ?? ".jpg");
                    if (photo == null) return Replies.Obj(new { Message = "The picture could not be read." });
                }
                lock (store.Lock)
                {
                    if (store.Users.Any(u => u.Id != me.Id && string.Equals(u.Email, body.Email.Trim(), StringComparison.OrdinalIgnoreCase)))
                        return Replies.Obj(new { Message = "That e-mail address belongs to another user." });
                    me.Email = body.Email.Trim();
                    me.Phone = phone;
                    me.AboutMe = body.AboutMe ?? "";
                    if (body.EmailNotificationId >= 0 && body.EmailNotificationId < store.MessagePreferences.Count)
                        store.EmailNotifications[me.Id] = body.EmailNotificationId;
                    if (photo != null) me.ProfilePath = photo;
                }
                return Replies.Obj(new { Message = "Profile updated successfully." });
            });
        }
    }
}
