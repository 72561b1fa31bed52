/*
 * Turns a bound firmware update state into the text name of a visibility value for the error area,
 * and works in one direction only.
 */
using System;
using System.Windows.Data;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.FirmwareUpdate
{
    /// <summary>
    /// The error area is shown only in DownloadErrorState. Null or any other state collapses it.
    /// </summary>
    public class IsErrorGridVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // Unboxes the bound value, so a non-null value must be a boxed
                // FirmwareUpdateState.
                var viewState = (FirmwareUpdateState)value;
                return viewState == FirmwareUpdateState.DownloadErrorState
                    ? "Visible"
                    : "Collapsed";
            }
            // Null comes here, so an unset state keeps the error area hidden.
            return "Collapsed";
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // A visibility can't be mapped back to a state, so any binding that writes back
            // through this converter throws.
            throw new NotSupportedException();
        }
    }
}
