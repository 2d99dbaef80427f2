/*
 * One resident listed for an activity, with their division and an RSVP flag.
 */
namespace GallaVik.ResponseModel;

public class ActivityResident
{
    public int Id { get; set; }

    public int DivisionId { get; set; }

    public string Name { get; set; }

    public bool IsRSVP { get; set; }
}
