/*
 * Code-behind for the manual stirrer test screen, plus converters its XAML can use. The view sets
 * itself as its data context. The two grid converters map a StirrersTestState value to the text of
 * a Boolean or a Visibility value for binding.
 */
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Data;
using System;
using System.Globalization;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Stirrers
{
    public partial class StirrersTestManualActivityView : ActivityView
    {
        public StirrersTestManualActivityView()
        {
            InitializeComponent();
            // Bindings with no explicit source resolve against the view instance itself.
            DataContext = this;
        }
    }

    public class MyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == null || values[1] == null) return Visibility.Collapsed;
            else return Visibility.Collapsed;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Binding is one-way only; pushing a value back throws.
            throw new NotImplementedException();
        }
    }

    public class IsGridEnabledConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Unboxing throws InvalidCastException if the bound value is not a
                // StirrersTestState.
                var state = (StirrersTestState)value;
                switch (state)
                {
                    case StirrersTestState.ReadyState:
                    case StirrersTestState.StirrerTestFailedState:
                        // Only the ready and failed states enable the grid; every other state, and
                        // a null value, yields the text "false".
                        return "true";
                    default:
                        return "false";
                }
            }
            return "false";
        }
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
                var state = (StirrersTestState)value;
                switch (state)
                {
                    // Only the mechanics reset hides the grid; any other state shows it, while a
                    // null value also hides it.
                    case StirrersTestState.ResetMechanicsState:
                        return "Collapsed";
                    default:
                        return "Visible";
                }
            }
            return "Collapsed";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
