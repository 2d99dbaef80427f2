/*
 * Holds one activity as a list entry: ids, name, date and times both as DateTime and as display
 * strings, location, type abbreviation and colours, admin flags and status flags for updates,
 * deletion, check-in and cancellation.
 */
namespace GallaVik.ResponseModel;

public class ActivityModel
{
    public bool IsAdmin { get; set; }

    public bool IsSunriseAdmin { get; set; }

    public int Id { get; set; }

    public int RsvpId { get; set; }

    public string Name { get; set; }

    public DateTime ActivityDate { get; set; }

    public DateTime FromTime { get; set; }

    public DateTime ToTime { get; set; }

    public string Description { get; set; }

    public string Location { get; set; }

    public string LocationName { get; set; }

    public bool IsCheckedIn { get; set; }

    public bool IsAttendingActivity { get; set; }

    public string ScheduleTime { get; set; }

    public string ScheduleFromTime { get; set; }

    public string ScheduleToTime { get; set; }

    public bool IsLocationLegendEnabled { get; set; }

    public bool IsActivityTypeLegendEnabled { get; set; }

    public string PrimaryActivityTypeAbbreviation { get; set; }

    public string PrimaryActivityTypeColorCode { get; set; }

    public string CustomColor { get; set; }

    public string TextColor { get; set; }

    public string PrimaryActivityTypeName { get; set; }

    public string CustomLocation { get; set; }

    public bool IsUpdated { get; set; }

    public bool IsDeleted { get; set; }

    public bool IsCheckinCanceled { get; set; }

    /// <summary>
    /// The Show flags are plain setters. Nothing in this class derives them from IsCheckedIn or
    /// IsCheckinCanceled, so whatever fills the model sets them.
    /// </summary>
    public bool ShowCanceledIcon { get; set; }

    public bool ShowCheckedinIcon { get; set; }

    public bool ShowCheckinText { get; set; }

    public bool ShowLocation { get; set; }

    public int Span { get; set; }

}
