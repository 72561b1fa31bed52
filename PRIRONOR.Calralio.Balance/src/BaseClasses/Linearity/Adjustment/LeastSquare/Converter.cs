/*
 * Two WPF converters turn a LeastSquareLinState into UI values. MyConverter shows an element only
 * when the first bound value equals the state given as converter parameter. IsGridEnabledConverter
 * yields the strings "true" or "false" depending on whether a linearization run is in progress.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LeastSquare
{
    public class MyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null first value or a missing parameter collapses the element; only values[0] is
            // read, so further bound values have no effect.
            if (values[0] != null && (parameter != null))
            {
                var rc = LeastSquareLinState.Ready;
                var rcp = LeastSquareLinState.Ready;
                try
                { 
                    // Both casts sit in one try block, so a value or parameter that is not a
                    // LeastSquareLinState collapses the element instead of throwing.
                    rc = (LeastSquareLinState) values[0];
                    rcp = (LeastSquareLinState) parameter;
                }
                catch (Exception)
                {
                    return Visibility.Collapsed;
                }

                return rc == rcp ? Visibility.Visible : Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class IsGridEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var rc = (LeastSquareLinState) value;
                // Only LsLinRunning disables the grid, and a null value also gives "false"; for
                // example Ready gives "true" and LsLinRunning gives "false".
                return rc != LeastSquareLinState.LsLinRunning ? "true" : "false";
            }

            return "false";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
