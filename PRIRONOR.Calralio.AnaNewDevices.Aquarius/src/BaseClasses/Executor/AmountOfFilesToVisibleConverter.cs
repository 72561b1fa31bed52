using System;
using System.Windows.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    /// <summary>
    /// Convert an amount of files to visibility.
    /// </summary>
    public class AmountOfFilesToVisibleConverter : IValueConverter
    {
        /// <summary>
        /// Converts an amount of files to visibility.
        /// </summary>
        /// <param name="value">The given amount of files.</param>
        /// <param name="targetType">Not in use.</param>
        /// <param name="parameter">The amount of files needed to be visible.</param>
        /// <param name="culture">Not in use.</param>
        /// <returns>"Visible" if the given amount is not zero and reaches the parameter, otherwise "Collapsed".</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value or parameter gives "Collapsed".
            if (value != null && parameter != null)
            {
                var givenState = (int)value;
                // The parameter is parsed as a string, so in XAML it must be a plain integer
                // literal such as "2".
                var parameterAmountOfFiles = int.Parse((string)parameter);

                // Zero files always collapses, even when the parameter is also zero.
                if (givenState == 0)
                {
                    return "Collapsed";
                }
                // Visible once the file count reaches the parameter; for example, parameter "2"
                // shows for 2 or 3 files and hides for 1.
                if (parameterAmountOfFiles <= givenState)
                {
                    return "Visible";
                }
                return "Collapsed";
            }

            return "Collapsed";
        }

        /// <summary>
        /// The back convert is NOT in use.
        /// </summary>
        /// <param name="value">Not in use.</param>
        /// <param name="targetType">Not in use.</param>
        /// <param name="parameter">Not in use.</param>
        /// <param name="culture">Not in use.</param>
        /// <returns>Throws <see cref="NotImplementedException"/>.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
