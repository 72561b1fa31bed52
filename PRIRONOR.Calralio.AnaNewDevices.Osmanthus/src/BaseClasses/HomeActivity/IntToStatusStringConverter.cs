namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.HomeActivity
{
    using System;
    using System.Globalization;

    using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

    /// <summary>
    /// Convert integer status value to translated status string.
    /// </summary>
    public class IntToStatusStringConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Convert value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null falls through to NotPerformed. A non-null value must be a boxed int, or the
            // cast throws InvalidCastException.
            if (value != null)
            {
                // The texts come from the OsmanthusText resources, so they follow the resource
                // culture rather than the culture argument.
                switch ((int)value)
                {
                    case 0:
                        return OsmanthusText.Failed;
                    case 1:
                        return OsmanthusText.Passed;
                    // The value 2 is shown as Low, not as a failure.
                    case 2:
                        return OsmanthusText.Low;
                    // Any number outside 0 to 2, negative ones included, is shown as not
                    // performed.
                    default:
                        return OsmanthusText.NotPerformed;
                }
            }

            return OsmanthusText.NotPerformed;
        }

        /// <summary>
        /// Convert back value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        /// <exception cref="System.NotImplementedException">Thrown when called.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only binding from source to target is supported. A two-way binding that writes back
            // through this converter throws.
            throw new NotImplementedException();
        }
    }
}
