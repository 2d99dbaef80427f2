namespace GallaVik.ResponseModel
{
    /// <summary>
    /// Life stories for one resident, posted together with UserId.
    /// </summary>
    public class BioPostModel
    {
        public List<LifeStory> LifeStories { get; set; }

        public int ResidentId { get; set; }

        public int UserId { get; set; }

    }
}
