/*
 * Code-behind for the pump test view, plus converters for its bindings. IsGridEnabledConverter
 * returns the string "true" only for ReadyState and PumpTestFailedState and "false" for every
 * other state. IsGridVisibleConverter returns "Visible" for every state except
 * ResetMechanicsState. A null value gives "false" or "Collapsed".
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PRIRONOR.Calralio.Style.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxManPumpTest
{
    public partial class PumpsTestManualActivityView : ActivityView
    {
        public PumpsTestManualActivityView()
        {
            InitializeComponent();
            // The view is its own DataContext, so bindings without an explicit source resolve
            // against the view's properties.
            DataContext = this;
        }
    }

    public class MyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {     
            if (values[0] != null && values[1] != null)
            return Visibility.Collapsed;
            else 
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            //not used
            throw new NotImplementedException();
        }
    }

    public class IsGridEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // This is an unboxing cast, so a non-null value that is not a PumpsTestState
                // throws InvalidCastException.
                var state = (PumpsTestState)value;
                if (state == PumpsTestState.ReadyState || state == PumpsTestState.PumpTestFailedState)
                {
                    return "true";
                }
                return "false";
            }
            return "false";
        }

        /// <summary>
        /// Throws for any call, so only one-way bindings can use this converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class IsGridVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var state = (PumpsTestState)value;
                // Every state except the mechanics reset maps to "Visible", including the running
                // and failed states.
                if (state != PumpsTestState.ResetMechanicsState)
                {
                    return "Visible";
                }
                return "Collapsed";
            }
            return "Collapsed";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
