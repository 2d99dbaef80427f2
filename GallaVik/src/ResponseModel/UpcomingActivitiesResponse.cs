/*
 * One upcoming activity as shown in a list, with its date, schedule times, location, RSVP flags
 * and colors. The same type also holds a status and an observable collection of further
 * activities, so a reply and its items share one shape. Only DateColor raises PropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace GallaVik.ResponseModel
{
    public class UpcomingActivitiesResponse : INotifyPropertyChanged
    {
        public string Status { get; set; }
        public UpcomingActivitiesResponse()
        {
            UpcomingActivities = new ObservableCollection<UpcomingActivitiesResponse>();
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime ActivityDate { get; set; }
        public string DisplayFromTime { get; set; }
        public bool GroupActivity { get; set; }
        public string Day { get; set; }
        public string Month { get; set; }
        public string Year { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public DateTime ScheduleToTime { get; set; }
        public DateTime ScheduleFromTime { get; set; }
        public string FromTime
        {
            get
            {
                // Formats on a 12-hour clock and drops a single leading zero: 09:30 AM becomes
                // 9:30 AM, while 12:15 PM and 10:00 AM stay as they are.
                var ts = ScheduleFromTime.ToString("hh:mm tt");
                if (ts.StartsWith("0"))
                {
                    return ts.Remove(0, 1);
                }
                return ts;
            }
        }

        public bool IsRsvp { get; set; }
        public string HeaderDateFormat { get; set; }
        public string NameColor { get; set; }
        public bool ShowRsvp { get; set; }
        public bool ShowTime { get; set; } = false;


        /// <summary>
        /// _color is a public field that starts at Blue. Writing to it directly skips the change
        /// notification that the DateColor setter raises.
        /// </summary>
        public string _color = "Blue";
        public string DateColor
        {
            get => _color;
            set
            {
                _color = value;
                // The event fires on every set, even when the value is unchanged.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DateColor)));
            }
        }

        public ObservableCollection<UpcomingActivitiesResponse> UpcomingActivities { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
