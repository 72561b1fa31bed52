/*
 * One row of the statistics table: a display name, cycle and hour text, the error-source id used
 * to reset that device, and a Clear flag that raises a change notification when toggled.
 */
using jalraRio;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ResetPxStatistics
{
    public class DrabeBexPxDeviceStatistic : ObservableObject
    {
        private bool clear;

        public string DeviceName { get; set; }
        public string OperatingHours { get; set; }
        public string OperatingCycles { get; set; }
        public EDrabeBexErrorSource DeviceId { get; set; }
        public bool Clear
        {
            get { return clear; }
            set
            {
                clear = value;
                RaisePropertyChanged("Clear");
            }
        }
    }
}
