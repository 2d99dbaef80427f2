/*
 * Links a division, by id and name, to an activity.
 */
namespace GallaVik.ResponseModel;

public class SharedDivision
{
    public int DivisionId { get; set; }

    public string Name { get; set; }
    
    public int ActivityId { get; set; }

}
