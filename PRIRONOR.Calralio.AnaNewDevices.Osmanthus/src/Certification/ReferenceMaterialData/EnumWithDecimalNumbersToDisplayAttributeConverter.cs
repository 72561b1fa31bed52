/*
 * WPF converter that turns an enum value into the resource text named by its DisplayAttribute,
 * then swaps every "." for the current culture's decimal separator, so "0.5" reads "0,5" under a
 * culture that uses a comma. Null or non-enum input returns Binding.DoNothing; an enum member
 * whose text cannot be looked up throws. ConvertBack is not supported.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
	public class EnumWithDecimalNumbersToDisplayAttributeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null || !value.GetType().IsEnum)
				return Binding.DoNothing;

			DisplayAttribute displayAttribute = value.GetType().GetField(value.ToString())
				.GetCustomAttributes(false).OfType<DisplayAttribute>().FirstOrDefault();
			// The static ResourceManager property of the attribute's resource type is read by
			// reflection; a member with no DisplayAttribute leaves this null and reaches the
			// throw.
			ResourceManager resourceManager = displayAttribute?.ResourceType.InvokeMember("ResourceManager",
				System.Reflection.BindingFlags.Static |
				System.Reflection.BindingFlags.Public |
				System.Reflection.BindingFlags.NonPublic |
				System.Reflection.BindingFlags.GetProperty, null, null, new object[] {}) as ResourceManager;

			if (resourceManager != null)
				return resourceManager.GetString(displayAttribute.Name, Thread.CurrentThread.CurrentUICulture)?
					.Replace(".",CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			
			throw new ArgumentOutOfRangeException($"Cannot translate enum {value}");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
