/*
 * Turns an index into a flag: true only when the value is the integer 1, and false for null or any
 * other index. ConvertBack throws, so only one-way bindings fit.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    public class ValueReleaseIndexToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null ? (int)value == 1 : false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
