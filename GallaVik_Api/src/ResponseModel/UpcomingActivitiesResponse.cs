/*
 * Represents an upcoming activity and, through UpcomingActivities, a collection of further
 * activities of the same type. Only DateColor raises PropertyChanged, so changes to the other
 * properties reach no bindings. FromTime is computed on each read from ScheduleFromTime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GallaVik_Api.ResponseModel;

namespace GallaVik_Api.ResponseModel
{
   public  class  UpcomingActivitiesResponse : INotifyPropertyChanged
    {
        public string Status { get; set; }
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
                // The hh pattern always gives two hour digits, so 9:05 AM first reads "09:05 AM".
                // The leading zero is then removed to give "9:05 AM", while 11:30 PM stays "11:30
                // PM".
                string time = ScheduleFromTime.ToString("hh:mm tt");
                if (time.StartsWith("0"))
                {
                    return time.Remove(0,1);
                }
                return time;
            }
        }
        public bool IsRsvp { get; set; }

        public string HeaderDateFormat { get; set; }

        public string NameColor { get; set; }

        public bool ShowRsvp { get; set; }
        public bool ShowTime { get; set; }

     
        /// <summary>
        /// This public backing field defaults to "Blue". Writing to it directly skips the
        /// notification that the DateColor setter raises.
        /// </summary>
        public string _color = "Blue";
        public string DateColor
        {
            get
            {
                return _color;
            }
           set
            {
                _color = value;
                // The event is raised on every set, even when the value does not change.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DateColor)));
            }
        }
        public ObservableCollection<UpcomingActivitiesResponse> UpcomingActivities { get; set; }

        /// <summary>
        /// Each instance gets an empty collection, so items can be added without a null check.
        /// </summary>
        public UpcomingActivitiesResponse()
        {
            this.UpcomingActivities = new ObservableCollection<UpcomingActivitiesResponse>();
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
