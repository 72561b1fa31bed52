/*
 * Converts an integer test status into display text for one-way WPF bindings. The values 0, 1 and
 * 2 map to failed, passed and low. Null and any other integer show "not performed".
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity
{
    public class IntToStatusStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value != null)
            {
                // The unboxing cast throws InvalidCastException when a non-null value is not a
                // boxed int.
                switch((int)value)
                {
                    case 0:
                        return AquariusText.Failed;
                    case 1:
                        return Text.TestResultPassed;
                    case 2:
                        return CommonBaseClassesText.Low;
                    default:
                        return AquariusText.NotPerformed;
                }
            }

            return AquariusText.NotPerformed;
        }

        /// <summary>
        /// Converting back is not supported, so only one-way bindings can use this converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
