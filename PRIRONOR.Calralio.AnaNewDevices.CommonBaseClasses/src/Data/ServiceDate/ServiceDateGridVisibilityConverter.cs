/*
 * One-way WPF converter that shows the service date grid only while the activity is in ReadyState.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate
{
	public class ServiceDateGridVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value != null)
			{
				// A non-null value of another type throws InvalidCastException here.
				var state = (ServiceDateActivityState)value;

				if (state == ServiceDateActivityState.ReadyState)
				{
					return Visibility.Visible;
				}

				return Visibility.Collapsed;
			}
			// A null binding value hides the grid.
			return Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The converter supports one-way bindings only.
			throw new NotSupportedException();
		}
	}
}
