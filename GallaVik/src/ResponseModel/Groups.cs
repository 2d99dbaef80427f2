/*
 * An id and name pair for a group.
 */
namespace GallaVik.ResponseModel;

public class Groups
{
    public int Id { get; set; }

    public string Name { get; set; }

}
