/*
 * Maps the service-date activity state to a visibility name: only ReadyState gives "Visible",
 * while any other state or a null value gives "Collapsed". Conversion back is not supported.
 */
using System;
using System.Windows.Data;
using PRIRONOR.Calralio.Balance.Inspection;

namespace PRIRONOR.Calralio.Ana.pHMeter.Inspection
{
    public class ServiceDateGridVisibilityConverter : IValueConverter
    {
        #region IValueConverter Member

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // The cast expects the bound value to be this enum.
                ServiceDateActivityState state = (ServiceDateActivityState)value;
                if (state == ServiceDateActivityState.ReadyState)
                {
                    return "Visible";
                }
                else
                {
                    return "Collapsed";
                }
            }

            return "Collapsed";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
