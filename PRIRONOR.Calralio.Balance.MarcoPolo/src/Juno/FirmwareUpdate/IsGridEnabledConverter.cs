/*
 * Converts a FirmwareUpdateState into whether the selection grid is enabled: only the two
 * selection states enable it, and null disables it. It returns the strings "true" and "false"
 * rather than booleans, and supports only one-way binding.
 */
using System;
using System.Windows.Data;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.FirmwareUpdate
{
    public class IsGridEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var viewState = (FirmwareUpdateState)value;
                return viewState == FirmwareUpdateState.WaitFirmwareSelectionState
                    || viewState == FirmwareUpdateState.FirmWareSelectedState
                    ? "true"
                    : "false";
            }
            return "false";
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
