using System;
using System.Windows.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    /// <summary>
    /// Convert a single <see cref="AquariusExecutorState"/> to visibility.
    /// </summary>
    public class SingleStateToVisibleConverter : IValueConverter
    {
        /// <summary>
        /// Converts a single state to visibility.
        /// </summary>
        /// <param name="value">The given <see cref="AquariusExecutorState"/>.</param>
        /// <param name="targetType">Not in use.</param>
        /// <param name="parameter">The single state to compare with.</param>
        /// <param name="culture">Not in use.</param>
        /// <returns>"Visible" if equal, otherwise "Collapsed".</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value or a missing ConverterParameter always gives "Collapsed", so nothing
            // shows before a state is bound.
            if (value != null && parameter != null)
            {
                // Both casts throw if the value or parameter is not an AquariusExecutorState.
                var givenState = (AquariusExecutorState)value;
                var singleState = (AquariusExecutorState)parameter;

                return givenState == singleState ? "Visible" : "Collapsed";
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
