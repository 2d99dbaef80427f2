/*
 * One participant entry with selection state, an optional level id, division, name, a parent flag,
 * an engagement flag and engagement level names.
 */
namespace GallaVik.ResponseModel;

public class Participants
{
    public bool IsSelected { get; set; }

    public int? LevelId { get; set; }

    public string DivisionName { get; set; }

    public int Id { get; set; }

    public int DivisionId { get; set; }

    public string Name { get; set; }

    public bool IsParent { get; set; }

    public bool IsEngagementLevelEnabled { get; set; }

    public List<string> EngagementLevels { get; set; }
}
