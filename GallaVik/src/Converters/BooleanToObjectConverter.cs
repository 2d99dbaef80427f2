/*
 * Picks one of two configured objects from a boolean binding value, and converts back by testing
 * equality with TrueObject.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace GallaVik.Converters
{
	public class BooleanToObjectConverter<T> : IValueConverter
	{
		public T FalseObject { get; set; }
		public T TrueObject { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null counts as true, so an unset source shows TrueObject.
			return (value == null) ? TrueObject : (((bool)value) ? TrueObject : FalseObject);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ((T)value).Equals(TrueObject);
		}
	}
}
