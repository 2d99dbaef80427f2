// Stands in for the web server's directory routes under SmileApi/Smile: the residents of a division
// (GetResidentDirectory, read as Residents and as ResidentByCommunication) and the admin/staff users
// of a facility (GetUsersDirectory).
namespace SmileServer.Endpoints
{
    public static class Directories
    {
        public static void MapDirectories(this WebApplication app)
        {
            var authed = app.SmileApiAuthed();

            // divisionId is a division; a resident id (sent by some non-admin paths) means that resident's division;
            // 0 means every division of the caller's community.
            authed.MapGet("GetResidentDirectory", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var id = ctx.Request.QInt("divisionId");
                lock (store.Lock)
                {
                    var division = store.DivisionById(id)?.Id ?? store.ResidentById(id)?.DivisionId ?? 0;
                    var facility = division > 0 ? store.DivisionById(division)?.FacilityId : me.FacilityId;
                    if (facility != me.FacilityId) return Replies.GW(null, 403, "This division is not in your community.");
                    var baseUrl = ctx.Request.AttachmentsBase();
                    return Replies.GW(store.Residents
                        .Where(r => r.FacilityId == me.FacilityId && (division == 0 || r.DivisionId == division))
                        .OrderBy(r => r.Name)
                        .Select(r => new
                        {
                            r.Id,
                            ResidentId = r.Id,
                            r.Name,
                            r.Location,
                            PhoneNumber = r.Phone,
                            ProfilePath = r.Photo,
                            FullProfilePath = string.IsNullOrEmpty(r.Photo) ? null : baseUrl + r.Photo,
                            AboutMe = r.Description,
                            IsResidentUserExists = store.ResidentUsersOf(r.Id).Any(),
                            IsFamilyUserExists = store.FamilyUsersOf(r.Id).Any(),
                            MobileTokens = store.TokensOf(store.ResidentUsersOf(r.Id).Select(u => u.Id)),
                            URL = (string)null,
                        }).ToList());
                }
            });

            // StaffUserResponse {AdminUsers, StaffUsers}, both lists always present; the caller is left out
            // (the app opens a chat with the first entry, and nobody can message themselves).
            authed.MapGet("GetUsersDirectory", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var facilityId = ctx.Request.QInt("facilityId", me.FacilityId);
                if (facilityId != me.FacilityId) return Replies.GW(null, 403, "This community is not yours.");
                lock (store.Lock)
                {
                    object List(Func<User, bool> role) => store.Users
                        .Where(u => u.FacilityId == facilityId && role(u) && u.Id != me.Id)
                        .OrderBy(u => u.Name)
                        .Select(u => new { u.Id, u.Name, u.Email, IsResidentUserExists = false })
                        .ToList();
                    return Replies.GW(new { AdminUsers = List(u => u.IsAdmin), StaffUsers = List(u => u.IsStaff) });
                }
            });
        }
    }
}
