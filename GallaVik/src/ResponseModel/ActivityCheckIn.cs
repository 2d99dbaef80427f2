/*
 * Records one resident's check-in to an activity, with an optional engagement level.
 */
namespace GallaVik.ResponseModel;

public class ActivityCheckIn
{
    public int Id { get; set; }

    public int ResidentId { get; set; }

    public int ActivityId { get; set; }

    public DateTime CheckInTime { get; set; }

    public int? LevelId { get; set; }

    public string Name { get; set; }

}
