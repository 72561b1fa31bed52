/*
 * Turns a bound collection of keys into a new list of localized strings. A null or non-enumerable
 * value gives an empty list, a key with no translation is shown as its own text, and conversion
 * back is not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
	public class TranslatableKeyToStringsConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var strings = new List<string>();
			// A string is itself enumerable, so a single string would be translated one character
			// at a time.
			var keys = value as IEnumerable;
			if (keys == null)
			{
				return strings;
			}

			foreach (var key in keys)
			{
				string translated;
				try
				{
					translated = LocalizationManager.Translate(key.ToString());
				}
				catch (ArgumentException)
				{
					// If there is no translation (ie key not found then return the section as is
					translated = key.ToString();
				}
				strings.Add(translated);
			}

			return strings;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
