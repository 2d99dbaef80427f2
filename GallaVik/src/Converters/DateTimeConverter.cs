/*
 * Formats a bound DateTime as month/day/year followed by a 12-hour clock hour and AM/PM
 * designator; converting back yields null.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace GallaVik.Converters
{
    public class DateTimeConverter : IValueConverter
    {
        public DateTimeConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Minutes and seconds are dropped, and a value that is not a DateTime throws on the
            // cast.
            return ((DateTime)value).ToString("MM/dd/yyyy hh tt");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
