// Stands in for the web server's life story routes (SmileApi/Smile/GetResidentBio, UpdateResidentBio):
// the seeded questions (LifeStoryQuestions) with each resident's answers (LifeStoryAnswers).
namespace SmileServer.Endpoints
{
    public static class LifeStory
    {
        public class Story
        {
            public int StoryId { get; set; }
            public string Value { get; set; }
        }

        public class BioPost
        {
            public List<Story> LifeStories { get; set; }
            public int ResidentId { get; set; }
            public int UserId { get; set; }
        }

        public static void MapLifeStory(this WebApplication app)
        {
            var authed = app.SmileApiAuthed();

            // residentId is a resident, or a division when a non-Sunrise admin/staff opens the page from the menu.
            authed.MapGet("GetResidentBio", (HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                var id = ctx.Request.QInt("residentId");
                lock (store.Lock)
                {
                    var name = NameFor(store, me, id);
                    if (name == null) return Replies.Obj(new { Status = "You cannot see this resident's life story.", LifeStories = Array.Empty<object>() });
                    return Replies.Obj(new
                    {
                        LifeStories = store.LifeStoryQuestions.Where(q => q.Active).OrderBy(q => q.Sequence).Select(q => new
                        {
                            ResidentId = id,
                            Name = name,
                            q.StoryId,
                            q.StoryLabel,
                            q.StoryDescription,
                            q.Active,
                            q.Sequence,
                            q.ParentId,
                            q.IsStoryTitle,
                            store.LifeStoryAnswers.FirstOrDefault(a => a.ResidentId == id && a.StoryId == q.StoryId)?.Value,
                            q.ColumnFormat,
                        }).ToList(),
                    });
                }
            });

            // The app counts any 2xx as saved; staff (read only) and family users without CanAdd get 403.
            authed.MapPost("UpdateResidentBio", (BioPost body, HttpContext ctx, Store store) =>
            {
                var me = ctx.Caller();
                if (body?.LifeStories == null) return Results.BadRequest();
                if (me.IsStaff || (me.IsFamily && me.Permission?.CanAdd != true)) return Results.StatusCode(403);
                lock (store.Lock)
                {
                    if (NameFor(store, me, body.ResidentId) == null) return Results.StatusCode(403);
                    foreach (var s in body.LifeStories)
                    {
                        var q = store.LifeStoryQuestions.FirstOrDefault(x => x.StoryId == s.StoryId);
                        if (q == null || q.IsStoryTitle) continue;
                        var a = store.LifeStoryAnswers.FirstOrDefault(x => x.ResidentId == body.ResidentId && x.StoryId == s.StoryId);
                        if (a == null) store.LifeStoryAnswers.Add(a = new LifeStoryAnswer { ResidentId = body.ResidentId, StoryId = s.StoryId });
                        a.Value = s.Value;
                        a.UpdatedBy = me.Id;
                        a.UpdatedDate = DateTime.Now;
                    }
                }
                return Replies.Obj(new { Message = "Life story updated." });
            });
        }

        /// <summary>The resident's (or division's) name if the caller may see it, else null.</summary>
        static string NameFor(Store store, User me, int id)
        {
            if (ContentAccess.SeesResident(store, me, id)) return store.ResidentById(id).Name;
            if ((me.IsAdmin || me.IsStaff) && ContentAccess.SeesDivision(store, me, id)) return store.DivisionById(id)?.Name;
            return null;
        }
    }
}
