using PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Util
{
    /// <summary>
    /// The counting result of one repetition of a concentration test, as the method executor reads
    /// it from the repetition's result file.
    /// </summary>
    public class SlideTestResults : ISlideTestResults
    {
        public string Repetition { get; set; }
        public string Total { get; set; }
        public string DifferenceConcentration { get; set; }
        public string Tolereance { get; set; }
        public string OverallStateString { get; set; }
        public bool OverallState { get; set; }
        public string TimeStamp { get; set; }
        public string AppAlgoVersion { get; set; }
        public string AppVersion { get; set; }
        public string DeviceHardwareVersion { get; set; }
        public string DeviceSerialnumber { get; set; }
        public string DevicePlatformVersion { get; set; }
    }
}
