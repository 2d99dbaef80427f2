/*
 * Opens the calendar's insert screen for a portal event, scheduling a one-hour slot that starts at
 * the event's ExpireDate.
 */
using Android.Content;
using Android.Provider;
using GallaVik.DependancyService;
using GallaVik.ResponseModel;
using System;
using System.Threading.Tasks;

namespace GallaVik.Droid.Depandencies
{
    class EventScheduler : IEventScheduler
    {
        public async Task<bool> AddAppointment(SELTETECPortal_Events appointment)
        {
            var calendarIntent = new Intent(Intent.ActionInsert);

            calendarIntent.PutExtra(CalendarContract.Events.InterfaceConsts.Title, appointment.Title);
            // The description puts WhereWhen before Description, with one space between them.
            calendarIntent.PutExtra(CalendarContract.Events.InterfaceConsts.Description, appointment.WhereWhen + " " + appointment.Description);
            // Times are milliseconds since the Unix epoch. new DateTimeOffset uses the DateTime's
            // Kind, so a local or unspecified time is read with the device's offset. For example,
            // an ExpireDate of 10:00 gives an end of 11:00. The same values also fill the begin
            // and end time extras.
            calendarIntent.PutExtra(CalendarContract.Events.InterfaceConsts.Dtstart, new DateTimeOffset(appointment.ExpireDate).ToUnixTimeMilliseconds());
            calendarIntent.PutExtra(CalendarContract.Events.InterfaceConsts.Dtend, new DateTimeOffset(appointment.ExpireDate.AddHours(1)).ToUnixTimeMilliseconds());
            calendarIntent.PutExtra(CalendarContract.ExtraEventBeginTime, new DateTimeOffset(appointment.ExpireDate).ToUnixTimeMilliseconds());

            calendarIntent.PutExtra(CalendarContract.ExtraEventEndTime, new DateTimeOffset(appointment.ExpireDate.AddHours(1)).ToUnixTimeMilliseconds());
            calendarIntent.PutExtra(CalendarContract.Events.InterfaceConsts.EventTimezone, "UTC");
            calendarIntent.PutExtra(CalendarContract.Events.InterfaceConsts.EventEndTimezone, "UTC");
            calendarIntent.SetData(CalendarContract.Events.ContentUri);
            calendarIntent.AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(calendarIntent);
            // Always returns true, since nothing here reports whether the user saved the event.
            return true;
        }
    }
}
