/*
 * One attended activity with its date parts, times, display colours and layout values.
 */
namespace GallaVik.ResponseModel;

public class AttendedActivity
{
    public string Day { get; set; } //day

    public string Month { get; set; } //month

    public string Year { get; set; } //year
    public int Id { get; set; }

    public string Name { get; set; }

    public DateTime ActivityDate { get; set; }

    public string DisplayFromTime { get; set; }

    public bool GroupActivity { get; set; }

    public DateTime ScheduleFromTime { get; set; }

    public string HeaderDateFormat { get; set; }

    public string DateColor { get; set; }

    public string NameColor { get; set; }

    public string TimeColor { get; set; }

    public DateTime ScheduleToTime { get; set; }

    /// <summary>
    /// Read-only and recomputed on each get from ScheduleFromTime in 12-hour form with one leading
    /// zero dropped. For example, 09:05 gives "9:05 AM", 14:30 gives "2:30 PM", and 10:00 stays
    /// "10:00 AM".
    /// </summary>
    public string FromTime
    {
        get
        {
            string str = ScheduleFromTime.ToString("hh:mm tt");
            if (str.StartsWith("0"))
                return str.Remove(0, 1);
            else
                return str;
        }
    }
    public string Description { get; set; }

    public string Location { get; set; }

    public bool ShowTime { get; set; }

    public int TimeWidth { get; set; }

}
