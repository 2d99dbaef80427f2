/*
 * Negates a boolean binding value and rejects anything that is not a bool; converting back yields
 * null rather than negating again.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace GallaVik.Converters
{
    public class InverseBoolConverter : IValueConverter
    {
        public InverseBoolConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value throws here instead of being treated as false.
            if (!(value is bool))
                throw new InvalidOperationException("The target must be a boolean");

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return null;
        }
    }
}
