/*
 * Three WPF value converters turn a boxed PressureLeakageTestsState into the strings a view binds
 * to. IsGridEnabledConverter gives "true" only after a standard or extended test is done.
 * IsTargetValueInputEnabledConverter gives "true" only in ReadyState. IsGridVisibleConverter gives
 * "Visible" in every state except ResetMechanicsState. Each converter returns text rather than a
 * bool or a Visibility value, and a null value gets the disabled or collapsed string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxPressureLeakageTests
{
    public class IsGridEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // The unboxing cast requires the bound value to be a PressureLeakageTestsState; a
                // non-null value of any other type throws InvalidCastException.
                var testState = (PressureLeakageTestsState) value;
                // A finished test of either kind enables the grid, so its results can be handled
                // once the run has ended.
                if (testState == PressureLeakageTestsState.StandardTestDoneState ||
                    testState == PressureLeakageTestsState.ExtendedTestDoneState)
                {
                    return "true";
                }

                return "false";
            }

            return "false";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    public class IsTargetValueInputEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var testState = (PressureLeakageTestsState) value;
                // Input is enabled only in ReadyState, so every running, failed, stopped, done or
                // resetting state disables it.
                if (testState == PressureLeakageTestsState.ReadyState)
                {
                    return "true";
                }

                return "false";
            }

            return "false";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    public class IsGridVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var testState = (PressureLeakageTestsState) value;
                // The grid is hidden only while the mechanics are being reset; for example,
                // StandardTestFailedState still returns "Visible".
                if (testState != PressureLeakageTestsState.ResetMechanicsState)
                {
                    return "Visible";
                }

                return "Collapsed";
            }

            return "Collapsed";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
