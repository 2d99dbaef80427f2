/*
 * Describes one scheduled activity, with its date and times held as strings, plus location,
 * description and a group-activity flag.
 */
namespace GallaVik.ResponseModel;

public class ActivityDetails

{
    public long Id { get; set; }

    public string Name { get; set; }

    public string ActivityDate { get; set; }

    public string ScheduleFromTime { get; set; }

    public string ScheduleToTime { get; set; }

    public string Description { get; set; }

    public string Location { get; set; }

    public bool GroupActivity { get; set; }

}
