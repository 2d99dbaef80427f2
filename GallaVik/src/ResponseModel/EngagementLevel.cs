/*
 * An engagement level with a name, a description and its column order.
 */
namespace GallaVik.ResponseModel;

public class EngagementLevel
{
    public int Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public int ColumnOrder { get; set; }
}
