/*
 * Three one-way WPF value converters turn a boxed Ql3PumpModuleTestState into a Visibility or a
 * bool for the test view. One shows elements while a sequence runs or has a result, one hides
 * elements only during preparation, and one disables controls during preparation or while a
 * sequence runs or waits. Each has its own result for a null value, and any other value that is
 * not a boxed Ql3PumpModuleTestState makes the unboxing cast throw. ConvertBack throws
 * NotSupportedException in all three.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule
{
    /// <summary>
    /// Visible from the start of a sequence through its pass or fail result; every other state,
    /// including Ready, collapses.
    /// </summary>
    public class TestStatusVisibilityConverter : IValueConverter
    {

        #region Methods

        #region Public Methodes
        public object Convert(object value, [NotNull] Type targetType, object parameter, [NotNull] CultureInfo culture)
        {
            // With no state yet, the element is collapsed.
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            var ql3ModuleTestState = (Ql3PumpModuleTestState)value;
            switch (ql3ModuleTestState)
            {
                case Ql3PumpModuleTestState.TestInRunningState:
                case Ql3PumpModuleTestState.WaitTestTimeState:
                case Ql3PumpModuleTestState.TimeIsUpState:
                case Ql3PumpModuleTestState.TestFailedState:
                case Ql3PumpModuleTestState.TestPassedState:
                    return Visibility.Visible;
                default:
                {
                    return Visibility.Collapsed;
                }
            }
        }
        public object ConvertBack([NotNull] object value, [NotNull] Type targetType, object parameter, [NotNull] CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion

        #endregion


    }
    /// <summary>
    /// Collapses only in InPreparationState, so the element appears once Proceed moves the activity
    /// to Ready.
    /// </summary>
    public class FirstStepToVisibleConverter : IValueConverter
    {

        #region Methods

        #region Public Methodes
        public object Convert(object value, [NotNull] Type targetType, object parameter, [NotNull] CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Visible;
            }
            var ql3ModuleTestState = (Ql3PumpModuleTestState)value;
            switch (ql3ModuleTestState)
            {
                case Ql3PumpModuleTestState.InPreparationState:
                    return Visibility.Collapsed;
                default:
                {
                    return Visibility.Visible;
                }
            }
        }
        public object ConvertBack([NotNull] object value, [NotNull] Type targetType, object parameter, [NotNull] CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion

        #endregion


    }
    public class SetResultIsEnabledConverter : IValueConverter
    {

        #region Methods

        #region Public Methodes
        public object Convert(object value, [NotNull] Type targetType, object parameter, [NotNull] CultureInfo culture)
        {
            // A null state leaves the controls enabled.
            if (value == null)
            {
                return true;
            }
            var ql3ModuleTestState = (Ql3PumpModuleTestState)value;
            switch (ql3ModuleTestState)
            {
                // Disabled during preparation and while a sequence runs, waits or reaches time-up;
                // enabled in every other state, such as the result and error states.
                case Ql3PumpModuleTestState.InPreparationState:
                case Ql3PumpModuleTestState.TestInRunningState:
                case Ql3PumpModuleTestState.WaitTestTimeState:
                case Ql3PumpModuleTestState.TimeIsUpState:
                    return false;
                default:
                {
                    return true;
                }
            }
        }
        public object ConvertBack([NotNull] object value, [NotNull] Type targetType, object parameter, [NotNull] CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion

        #endregion


    }
}
