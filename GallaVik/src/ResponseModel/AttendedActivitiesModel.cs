/*
 * Wraps a list of attended activities and a status. The constructor starts the list empty rather
 * than null.
 */
using System.Collections.ObjectModel;

namespace GallaVik.ResponseModel;

public class AttendedActivitiesModel
{
    public ObservableCollection<AttendedActivity> AttendedActivities { get; set; }

    public AttendedActivitiesModel()
    {
        AttendedActivities = new ObservableCollection<AttendedActivity>();
    }

    public string Status { get; set; }

}  
