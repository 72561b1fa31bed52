/*
 * Converts FileType values, or arrays of them, into localized display strings for WPF bindings. It
 * uses each value's ToString() as a key into the Balance text resources. Converting back searches
 * the target enum for the member whose resource string equals the given text. Both directions rely
 * on the resource names matching the enum member names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using PRIRONOR.Calralio.Properties;


namespace PRIRONOR.Calralio.Balance.FileDownload
{
    public class FileTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source binds as an empty string rather than failing.
            if (value == null)
                return "";
            // An array, such as a list of supported file types, becomes a List of strings in the
            // same order. A member with no resource entry gives a null element, because
            // ResourceManager.GetString returns null for a missing name.
            if (value.GetType().IsArray)
            {
                var arrayOfValuse = value as IEnumerable;
                if(arrayOfValuse != null)
                {
                    List < string> convertedValues = new List<string>();
                    foreach (var convValue in arrayOfValuse)
                    {
                        convertedValues.Add(Balance.Properties.Text.ResourceManager.GetString(convValue.ToString()));
                    }
                    return convertedValues;
                }
            }
            else
                return Balance.Properties.Text.ResourceManager.GetString(value.ToString());
            throw new ArgumentException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value throws InvalidCastException here. If targetType is not an enum,
            // Enum.GetValues throws.
            string stringValue = (string)value;
            foreach(object type in Enum.GetValues(targetType))
            {
                // The first match in Enum.GetValues order wins, so two members that share the same
                // text always map back to the earlier one.
                if(stringValue == Balance.Properties.Text.ResourceManager.GetString(type.ToString()))
                {
                    return type;
                }
            }
            throw new ArgumentNullException("value");
        }
    }
}
