/*
 * Binds an integer value to a text field: Convert shows it as text, and ConvertBack parses the
 * text back as a short.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    public class StringToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            short result;
            // For example, "12" yields 12, while "abc", null or "40000" (beyond the short range)
            // throw ArgumentException.
            if (short.TryParse((string)value, out result))
            {
                return result;
            }
            throw new ArgumentException(null, nameof(value));
        }
    }
}
