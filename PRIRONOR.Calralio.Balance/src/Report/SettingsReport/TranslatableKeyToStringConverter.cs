using System;
using System.Globalization;
using System.Windows.Data;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
	/// <summary>
	/// Translates a single localization key for display.
	/// </summary>
	public class TranslatableKeyToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				// Null shows as an empty string, not as the text "null".
				return "";
			}
			try
			{
				return LocalizationManager.Translate(value.ToString());
			}
			catch (ArgumentException)
			{
				//If there is no translation (ie key not found) then return the section as is
				return value.ToString();
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Edited text is passed back untranslated.
			return value;
		}
	}
}
