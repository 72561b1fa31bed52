/*
 * Turns a BarcodeRfIdTestState into the string "true" or "false", so that a grid can be used only
 * when no test or reset is armed or running.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.BarcodeRfId;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.BarcodeRfId
{
    /// <summary>
    /// <para>Summary description for IsGridEnabledConverter.</para>
    /// </summary>
    public class IsGridEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                BarcodeRfIdTestState state = (BarcodeRfIdTestState)value;
                // Allowed only in ReadyState and the four failed states. For example,
                // BarcodeInnerTestRunningState gives "false", while BarcodeInnerTestFailedState
                // gives "true" so the user can start a test again.
                if (state == BarcodeRfIdTestState.ReadyState ||
                    state == BarcodeRfIdTestState.BarcodeOuterTestFailedState ||
                    state == BarcodeRfIdTestState.BarcodeInnerTestFailedState ||
                    state == BarcodeRfIdTestState.SmartSampleInnerTestFailedState ||
                    state == BarcodeRfIdTestState.SmartSampleOuterTestFailedState)
                {
                    return "true";
                }
                else
                {
                    return "false";
                }
            }
            // A null value is treated as disabled.
            return "false";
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
