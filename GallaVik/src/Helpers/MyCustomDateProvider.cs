/*
 * Formats a DateTime as a long date when this provider is passed to string formatting. GetFormat
 * returns this object only for ICustomFormatter, which routes formatting into Format. Format
 * throws for any argument that is not a DateTime. The language preference "en" gives month,
 * ordinal day and year; any other value gives a French date.
 */
using System.Globalization;
using System;
using System.Linq;

namespace GallaVik.Helpers
{
    public class MyCustomDateProvider : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
                return this;
            return null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (!(arg is DateTime))
                throw new NotSupportedException();
            DateTime d = (DateTime)arg;
            string suffix;
            // 11, 12 and 13 are checked before the last-digit rules, so 1 gives "1st", 12 gives
            // "12th" and 22 gives "22nd".
            if (new[] { 11, 12, 13 }.Contains(d.Day))
                suffix = "th";
            else if (d.Day % 10 == 1)
                suffix = "st";
            else if (d.Day % 10 == 2)
                suffix = "nd";
            else if (d.Day % 10 == 3)
                suffix = "rd";
            else
                suffix = "th";
            if (GallaVikPreferences.GetDefaultLanguage() == "en")
            {
                // Day 3 of March gives "March 3rd, " followed by the four-digit year; the month
                // name comes from the current culture.
                return string.Format("{0:MMMM} {1}{2}, {0:yyyy}", arg, d.Day, suffix);
            }
            else
            {
                // The French culture supplies the weekday and month names, and the day is padded
                // to two digits, so 5 becomes "05".
                return d.ToString("dddd dd MMMM, yyyy", new CultureInfo("fr-FR"));
            }

        }

    }
}
