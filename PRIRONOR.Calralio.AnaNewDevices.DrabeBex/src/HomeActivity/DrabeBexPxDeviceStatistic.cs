/*
 * Plain data holder pairing a device name with its operating hours and operating cycles, all kept
 * as strings.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.HomeActivity
{
    public class DrabeBexPxDeviceStatistic
    {
        #region

        public string DeviceName { get; set; }
        public string OperatingHours { get; set; }
        public string OperatingCycles { get; set; }

        #endregion
    }
}
