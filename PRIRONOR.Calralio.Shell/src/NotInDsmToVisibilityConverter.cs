/*
 * Binding converter that returns the text Visible when the bound string equals NOTINDSM in any
 * letter case, and Hidden otherwise, including for null.
 */
namespace PRIRONOR.Calralio.Shell
{
    using System;
    using System.Windows;
    using System.Globalization;
    using System.Windows.Data;
    using Activity;
    using Connector;
    using DSM;
    using Logging;
    using PRIRONOR.Calralio.Localization;
    using Prism.Commands;

    public class NotInDsmToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value != null)
                return (((string)value).ToUpper().Equals("NOTINDSM")) ? "Visible" : "Hidden";

            return "Hidden";
        }

        /// <summary>
        /// Supports one-way bindings only; converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
