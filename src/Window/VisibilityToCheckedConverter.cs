/*
 * Maps Visibility to a checked flag both ways: only Visible reads as true, and false writes back
 * Collapsed, not Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BravoNia.Window
{
	public class VisibilityToCheckedConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (Visibility)value == Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (!(bool)value) ? Visibility.Collapsed : Visibility.Visible;
		}
	}
}
