/*
 * Multi-binding converter that returns Visible when both of its first two bound values are
 * non-null, and Collapsed otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.BarcodeRfId
{
    /// <summary>
    /// <para>Summary description for MyConverter.</para>
    /// </summary>
    public class MyConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Reads only values[0] and values[1], so the binding must supply at least two values;
            // any further values are ignored.
            if (values[0] != null && values[1] != null)
            {   
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
