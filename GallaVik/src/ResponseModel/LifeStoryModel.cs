/*
 * A resident's life-story entries together with a status string.
 */
namespace GallaVik.ResponseModel;

public class LifeStoryModel
{
    public List<LifeStory> LifeStories { get; set; }

    public string Status { get; set; }

}
