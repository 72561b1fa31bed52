/*
 * Maps a ModifyDataState to the strings "Visible" or "Collapsed": only Editing gives "Visible",
 * and null or any other state gives "Collapsed". Conversion back is not supported, so only one-way
 * bindings can use it.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.DeviceTypeRackType
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData;

    public class IsGridVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if ((ModifyDataState)value == ModifyDataState.Editing)
                {
                    return "Visible";
                }

                return "Collapsed";
            }

            return "Collapsed";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
