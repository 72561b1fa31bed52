using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    /// <inheritdoc />
    /// <summary>
    /// Service date activity grid visiblity converter.
    /// </summary>
    public class ServiceDateGridVisibilityConverter : IValueConverter
    {
        /// <inheritdoc />
        /// <summary>
        /// Converts service date activity state to visiblity.
        /// </summary>
        /// <param name="value">Service date activity state to convert.</param>
        /// <param name="targetType"><see cref="Visibility"/>.</param>
        /// <param name="parameter">None.</param>
        /// <param name="culture">None.</param>
        /// <returns>Visible for the ready state, collapsed otherwise.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                ServiceDateActivityState state = (ServiceDateActivityState) value;

                // The converter returns the strings "Visible" and "Collapsed", not Visibility
                // values, and relies on binding conversion. Any non-null value that is not a
                // ServiceDateActivityState throws an InvalidCastException.
                return state == ServiceDateActivityState.ReadyState ? "Visible" : "Collapsed";
            }
            return "Collapsed";
        }

        /// <inheritdoc />
        /// <summary>
        /// Throws a <see cref="NotImplementedException"/> always.
        /// </summary>
        /// <param name="value">None.</param>
        /// <param name="targetType">None.</param>
        /// <param name="parameter">None.</param>
        /// <param name="culture">None.</param>
        /// <returns>None, throws an exception.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way only.
            throw new NotImplementedException();
        }
    }
}
