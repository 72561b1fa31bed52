/*
 * Two WPF value converters for one-way bindings that turn a boolean into localized text: true
 * gives Ok or Yes, while false or null gives NotOk or No. ConvertBack is not supported and throws.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Properties;

    public class AquariusModuleBoolToOkConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null counts as false; a non-null value that is not a bool makes the unboxing cast
            // throw InvalidCastException.
            if (value != null && (bool)value)
            {
                return AquariusText.Ok;
            }
            return AquariusText.NotOk;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class AquariusModuleBoolToYesNoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Same null handling and cast as the Ok converter.
            if (value != null && (bool)value)
            {
                return AquariusText.Yes;
            }
            return AquariusText.No;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
