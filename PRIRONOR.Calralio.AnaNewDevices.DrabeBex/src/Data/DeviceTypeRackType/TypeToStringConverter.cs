/*
 * Turns a device type or rack type enum value into its GetDescription text for display; null or
 * any other value type gives an empty string. Conversion back is not supported, so only one-way
 * bindings can use it.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.DeviceTypeRackType
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using jalraRio;

    public class TypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            { 
                if (value is EModernTimes_DeviceType)
                {
                    return ((EModernTimes_DeviceType)value).GetDescription();
                }

                if (value is EModernTimes_RackType)
                {
                    return ((EModernTimes_RackType)value).GetDescription();
                }
            }

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
