// Stands in for the web server's account routes under SmileApi/Smile: LoginV2 (password check, token),
// PCC sign-in, Logout, ForgotPassword, UpdatePassword, SaveMobileAppToken and the user consent pair.
using System.Text.RegularExpressions;

namespace SmileServer.Endpoints
{
    public static class Account
    {
        public class LoginRequest
        {
            public string Username { get; set; }
            public string Password { get; set; }
            public string DeviceId { get; set; }
        }

        public class UpdatePasswordRequest
        {
            public int UserId { get; set; }
            public string OldPassword { get; set; }
            public string NewPassword { get; set; }
            public string ConfirmPassword { get; set; }
        }

        // The app's own rule (UpdatePassword page): 8+ chars, a digit, a lower, an upper and one of !*@#$%^&+=
        static readonly Regex PasswordRule = new("(?=.{8,})(?=.*\\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[!*@#$%^&+=])");

        public static void MapAccount(this WebApplication app)
        {
            var open = app.SmileApi();
            var authed = app.SmileApiAuthed();

            open.MapPost("LoginV2", (LoginRequest body, HttpContext ctx, Store store) =>
            {
                var user = store.UserByLogin(body?.Username?.Trim());
                var community = ctx.Community();
                lock (store.Lock)
                {
                    if (user == null || user.Password != body.Password?.Trim() || (community != null && community.Id != user.FacilityId))
                        return Replies.Obj(new
                        {
                            ErrorMessages = new[] { new { Key = "Login", Value = "The user name or password is incorrect." } },
                            MappedItems = Array.Empty<object>(),
                        });
                    var session = new Session { Token = Guid.NewGuid().ToString("N"), UserId = user.Id, DeviceId = body.DeviceId, Issued = DateTime.Now };
                    store.Sessions[session.Token] = session;
                    return Replies.Obj(LoginReply(store, user, session.Token));
                }
            });

            // PointClickCare sign-in needs the external portal; this server has none configured.
            open.MapGet("SignInSmileWithPCC", () => Replies.Obj(new
            {
                ErrorMessages = new[] { new { Key = "PCC", Value = "PointClickCare sign-in is not configured on this server." } },
                MappedItems = Array.Empty<object>(),
            }));

            authed.MapGet("Logout", (HttpContext ctx, Store store) =>
            {
                var token = ctx.Request.Headers["AuthenticationToken"].ToString().Split(',')[0].Trim();
                lock (store.Lock) store.Sessions.Remove(token);
                return Replies.Obj(new { Message = "Logged out." });
            });

            // Sent with stale headers while logged out, so anonymous.
            open.MapGet("ForgotPassword", (HttpContext ctx, Store store) =>
            {
                var email = ctx.Request.Q("email")?.Trim();
                if (string.IsNullOrEmpty(email)) return Replies.Text("E-mail is required.", 400);
                var user = store.Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
                var community = ctx.Community();
                if (user == null || (community != null && community.Id != user.FacilityId)) return Replies.Text("Email Not Found", 404);
                lock (store.Lock) store.PasswordResets.Add(new PasswordReset { UserId = user.Id, Email = user.Email, Time = DateTime.Now });
                return Replies.Text($"A link to reset your password has been sent to {user.Email}.");
            });

            authed.MapPost("UpdatePassword", (UpdatePasswordRequest body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                lock (store.Lock)
                {
                    string message;
                    if (body == null || (body.UserId != 0 && body.UserId != me.Id)) message = "You can only change your own password.";
                    else if (body.OldPassword != me.Password) message = "The old password is incorrect.";
                    else if (body.NewPassword != body.ConfirmPassword) message = "The new password and its confirmation do not match.";
                    else if (body.NewPassword == null || !PasswordRule.IsMatch(body.NewPassword))
                        message = "The new password needs 8 characters with an upper-case letter, a lower-case letter, a digit and a symbol.";
                    else
                    {
                        me.Password = body.NewPassword;
                        me.IsForcePasswordUpdate = false;
                        message = "Password updated successfully.";
                    }
                    return Replies.Obj(new { Message = message });
                }
            });

            authed.MapGet("SaveMobileAppToken", (HttpContext ctx, Store store) =>
            {
                var req = ctx.Request;
                var me = ctx.Caller();
                var token = req.Q("token")?.Trim();
                var oldToken = req.Q("oldToken")?.Trim();
                if (string.IsNullOrEmpty(token)) return Replies.Bool(false);
                lock (store.Lock)
                {
                    store.MobileTokens.RemoveAll(t => t.Token == token || (!string.IsNullOrEmpty(oldToken) && t.Token == oldToken));
                    store.MobileTokens.Add(new MobileToken
                    {
                        UserId = me.Id,
                        DeviceType = (req.Q("deviceType") ?? "ANDROID").ToUpperInvariant(),
                        Token = token,
                        IsActive = req.QBool("isActive", true),
                    });
                }
                return Replies.Bool(true);
            });

            authed.MapGet("GetUserConsent", (HttpContext ctx, Store store) =>
            {
                var userId = ctx.Request.QInt("userId", ctx.Caller().Id);
                lock (store.Lock) return Replies.GW(store.Consents.FirstOrDefault(c => c.UserId == userId));
            });

            authed.MapPost("UpdateUserConsent", (UserConsentRecord body, HttpContext ctx, Store store) =>
            {
                if (body == null) return Replies.GW(new { Message = "No consent given.", IsUpdated = false }, 400, "No consent given.");
                var userId = body.UserId != 0 ? body.UserId : ctx.Caller().Id;
                lock (store.Lock)
                {
                    var rec = store.Consents.FirstOrDefault(c => c.UserId == userId);
                    if (rec == null) store.Consents.Add(rec = new UserConsentRecord { Id = store.NewId(), UserId = userId });
                    rec.TermsOfServiceFlag = body.TermsOfServiceFlag;
                    rec.DataPrivacyFlag = body.DataPrivacyFlag;
                }
                return Replies.GW(new { Message = "Consent saved.", IsUpdated = true });
            });
        }

        /// <summary>The app's LoginModel (without "Status", which the app injects itself).</summary>
        public static object LoginReply(Store store, User user, string token)
        {
            var community = store.CommunityById(user.FacilityId);
            var mapped = user.IsAdmin || user.IsStaff
                ? user.DivisionIds.Select(store.DivisionById).Where(d => d != null).Select(d => new
                {
                    DivisionId = d.Id,
                    DivisionName = d.Name,
                    d.Name,
                    ResidentId = 0,
                    ResidentName = (string)null,
                    community.ShowFamilyChat,
                    community.ShowResidentChat,
                    ShowExpirationWarning = false,
                }).ToList()
                : user.ResidentIds.Select(store.ResidentById).Where(r => r != null).Select(r => new
                {
                    r.DivisionId,
                    DivisionName = store.DivisionById(r.DivisionId)?.Name,
                    r.Name,
                    ResidentId = r.Id,
                    ResidentName = r.Name,
                    community.ShowFamilyChat,
                    community.ShowResidentChat,
                    ShowExpirationWarning = r.MembershipExpires?.Date == DateTime.Today,
                }).ToList();
            return new
            {
                UserId = user.Id,
                user.Name,
                TokenId = token,
                user.RoleId,
                user.RoleName,
                user.FacilityId,
                UserPermission = user.Permission == null ? null : new
                {
                    Id = user.Id,
                    user.Permission.ModuleId,
                    user.Permission.CanAdd,
                    user.Permission.CanRead,
                    user.Permission.CanDelete,
                    user.Permission.CanUpdate,
                    UserId = user.Id,
                    UserName = user.UserName,
                },
                MappedItems = mapped,
                ErrorMessages = (object)null,
                community.ShowRsvpFlag,
                community.ShowMaintenenceFlag,
                community.IsMessageMenuSelected,
                user.IsForcePasswordUpdate,
            };
        }
    }
}
