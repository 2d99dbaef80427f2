/*
 * Opens the device calendar's new-event screen prefilled with the title, description, location,
 * and start and end times. It returns whether the intent could be launched.
 */
using Android.Provider;
using Android.Widget;
using GallaVik.DependancyService;
using System;
using System.Threading.Tasks;

namespace GallaVik.Droid.Depandencies
{
    public class CalendarService : ICalendarService
    {

        public async Task<(bool success, string message)> AddEventToCalendar(DateTime startDate,DateTime endDate, string title, string description, string location)
        {
            // Success stays true unless launching throws, so it does not show that the user saved
            // the event; message is always empty.
            bool IsSuccess = true;
            string message = string.Empty;
            try
            {
                
                Android.Content.Intent calIntent = new Android.Content.Intent(Android.Content.Intent.ActionInsert);
                calIntent.SetData(CalendarContract.Events.ContentUri);
                // NewTask is required because the activity is started from the application context
                // rather than from an activity.
                calIntent.AddFlags(Android.Content.ActivityFlags.NewTask);
                calIntent.PutExtra("calendar_id", 2);
                calIntent.PutExtra(Android.Provider.CalendarContract.Events.InterfaceConsts.Title, title);
                calIntent.PutExtra(Android.Provider.CalendarContract.Events.InterfaceConsts.Description, description);
                // Times are built from year, month, day, hour and minute only, so seconds and
                // milliseconds are dropped before the values go to AppConstant.GetDateTimeMS.
                calIntent.PutExtra(CalendarContract.ExtraEventBeginTime, AppConstant.GetDateTimeMS(startDate.Year, startDate.Month,
                startDate.Day, startDate.Hour, startDate.Minute));
                calIntent.PutExtra(CalendarContract.ExtraEventEndTime, AppConstant.GetDateTimeMS(endDate.Year, endDate.Month,
                    endDate.Day, endDate.Hour, endDate.Minute));
                // Both the start and end time zones are declared as UTC for the event.
                calIntent.PutExtra(CalendarContract.Events.InterfaceConsts.EventTimezone, "UTC");
                calIntent.PutExtra(CalendarContract.Events.InterfaceConsts.EventEndTimezone, "UTC");
                calIntent.PutExtra(Android.Provider.CalendarContract.Events.InterfaceConsts.EventLocation, location);
                Android.App.Application.Context.StartActivity(calIntent);
                
            }
            catch (Exception)
            {
                IsSuccess = false;
            }
            return (IsSuccess, message);
        }
    }
}
