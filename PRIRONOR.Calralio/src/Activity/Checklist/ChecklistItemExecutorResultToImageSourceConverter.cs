/*
 * Turns an executor result into a status icon for WPF bindings, looking it up by resource key in
 * the application's resources. Passed, Failed, NotAvailable and Attention each get their own icon,
 * while null and every other result fall back to the open icon. The conversion works one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIRONOR.Calralio.Activity.Checklist
{
    public class ChecklistItemExecutorResultToImageSourceConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value == null)
                return Application.Current.FindResource("IcnStatusOpen") as ImageSource;

            // A non-null value has to be an ExecutorResult; unboxing anything else throws.
            var executorResult = (ExecutorResult)value;
            switch (executorResult)
            {
                case ExecutorResult.Passed:
                    return Application.Current.FindResource("IcnStatusPassed") as ImageSource;
                case ExecutorResult.Failed:
                    return Application.Current.FindResource("IcnStatusFailed") as ImageSource;
                case ExecutorResult.NotAvailable:
                    return Application.Current.FindResource("IcnStatusNA") as ImageSource;
                case ExecutorResult.Attention:
                    return Application.Current.FindResource("IcnStatusWarning") as ImageSource;
            }
            // Reached for results such as NoInfo or Canceled, which share the open icon.
            return Application.Current.FindResource("IcnStatusOpen") as ImageSource;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
