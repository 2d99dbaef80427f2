/*
 * One entry of a resident's life story: label, description and value, with a sequence, an optional
 * parent id, a title flag and a column format.
 */
namespace GallaVik.ResponseModel;

public class LifeStory
{
    public int ResidentId { get; set; }

    public string Name { get; set; }

    public int StoryId { get; set; }

    public string StoryLabel { get; set; }

    public string StoryDescription { get; set; }

    public bool Active { get; set; }

    public int Sequence { get; set; }

    public int? ParentId { get; set; }

    public bool IsStoryTitle { get; set; }
    public string Value { get; set; }
    public int ColumnFormat { get; set; }

}
