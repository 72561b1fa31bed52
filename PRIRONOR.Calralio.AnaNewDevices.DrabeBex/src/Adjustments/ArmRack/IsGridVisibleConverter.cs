using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.ArmRack
{
    /// <summary>
    /// this class defines, if the error grid should be shown or not (it must collapsed at start of the process)
    /// </summary>
    public class IsGridVisibleConverter : IValueConverter
    {
        /// <summary>
        /// Returns visibility as a string for the binding to convert; a null value or the reset
        /// state gives "Collapsed", so the grid stays hidden while mechanics are reset.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if value is not an ArmRackAdjustmentState.
            if (value != null) return (ArmRackAdjustmentState) value != ArmRackAdjustmentState.ResetMechanicsState ? "Visible" : "Collapsed";

            return "Collapsed";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way converter; binding back to the source is not supported.
            throw new NotImplementedException();
        }
    }
}
