/*
 * Turns a BarcodeRfIdTestState into the visibility name "Visible" or "Collapsed", hiding the grid
 * while mechanics are being reset.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.BarcodeRfId;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.BarcodeRfId
{
    /// <summary>
    /// <para>Summary description for IsGridVisibleConverter.</para>
    /// </summary>
    public class IsGridVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                BarcodeRfIdTestState state = (BarcodeRfIdTestState)value;
                // Only ResetMechanicsState hides the grid; for example,
                // SmartSampleOuterTestRunningState still gives "Visible".
                if (state != BarcodeRfIdTestState.ResetMechanicsState)
                {
                    return "Visible";
                }
                else
                {
                    return "Collapsed";
                }
            }
            // A null value gives "Collapsed".
            return "Collapsed";
        }

        /// <summary>
        /// The converter works one way only; binding back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
