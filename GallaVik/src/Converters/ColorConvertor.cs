/*
 * Ignores the bound value and always returns Constant.BaseColor, so any property bound through it
 * gets the app's base colour; converting back yields null.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using GallaVik.Helpers;

namespace GallaVik.Converters
{
    public class ColorConvertor : IValueConverter
    {
        public ColorConvertor()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Constant.BaseColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
