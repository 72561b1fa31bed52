/*
 * Turns a component status into a status icon from the application's resources, for use in
 * bindings. Detected statuses get the passed icon, a missing required component gets the failed
 * icon, and a missing optional one gets the open icon.
 */
using jalraRio;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.HomeActivity
{
    public class StatusToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty BitmapImage is the default. It is returned for null and for any status that
            // none of the checks below match.
            ImageSource statusImage = new BitmapImage();

            if(value != null)
            {
                // The cast assumes that any non-null value is an EDrabeBexComponentStatus.
                EDrabeBexComponentStatus status = (EDrabeBexComponentStatus)value;

                if(status == EDrabeBexComponentStatus.requiredDetected || status == EDrabeBexComponentStatus.optionalDetected)
                {
                    statusImage = (ImageSource)Application.Current.FindResource("IcnStatusPassed");
                }

                if(status == EDrabeBexComponentStatus.requiredMissing)
                {
                    statusImage = (ImageSource)Application.Current.FindResource("IcnStatusFailed");
                }

                if(status == EDrabeBexComponentStatus.optionalMissing)
                {
                    statusImage = (ImageSource)Application.Current.FindResource("IcnStatusOpen");
                }
            }

            return statusImage;
        }

        /// <summary>
        /// The conversion is one-way, and binding back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
