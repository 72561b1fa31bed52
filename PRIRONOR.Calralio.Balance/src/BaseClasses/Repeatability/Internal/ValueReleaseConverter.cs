/*
 * Shows an enum value as the localized resource text keyed by its name. Edited text is mapped back
 * by scanning the target enum for the value whose localized text matches.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    public class ValueReleaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }
            return Text.ResourceManager.GetString(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string resourceString = (string)value;

            // targetType must be an enum type. The first value whose text matches is returned, and
            // if none matches an ArgumentException is thrown.
            foreach (var item in Enum.GetValues(targetType))
            {
                string textValue = Text.ResourceManager.GetString(item.ToString());
                if (resourceString == textValue)
                {
                    return item;
                }
            }
            throw new ArgumentException(null, nameof(value));
        }
    }
}
