/*
 * Converts a local date and time into epoch milliseconds using Java's Calendar in the device's
 * default time zone.
 */
using System;
using Java.Util;
using Android.Content;

namespace GallaVik.Droid
{
    public static class AppConstant
    {
        public static long GetDateTimeMS(int year, int month, int day, int hr, int min)
        {
            // GetInstance starts from the current moment, and seconds and milliseconds are never
            // set, so those two fields keep the current clock's values.
            var c = Calendar.GetInstance(Java.Util.TimeZone.Default);

            c.Set(CalendarField.DayOfMonth, day);
            c.Set(CalendarField.HourOfDay, hr);
            c.Set(CalendarField.Minute, min);
            // Java Calendar months count from zero, so month 1 maps to 0 and month 12 maps to 11.
            c.Set(CalendarField.Month, month - 1);
            c.Set(CalendarField.Year, year);

            return c.TimeInMillis;
        }
    }
}
