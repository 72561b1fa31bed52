/*
 * Holds one counting result of a concentration test, pairing the measured total and its difference
 * from the reference with a pass or fail state. It also holds the time stamp and the app and
 * device versions recorded with that result.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides
{
    /// <summary>
    /// Slide counting results for <see cref="PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor.CellulaTest"/> Concentration tests
    /// </summary>
    public interface ISlideTestResults
    {
        string Repetition { get; set; }
        string Total { get; set; }
        string DifferenceConcentration { get; set; }
        string Tolereance { get; set; }
        /// <summary>
        /// The string and bool forms of the overall state have separate setters, and nothing here
        /// keeps them in step.
        /// </summary>
        string OverallStateString { get; set; }
        bool OverallState { get; set; }

        string TimeStamp { get; set; }
        string AppAlgoVersion { get; set; }
        string AppVersion { get; set; }
        string DeviceHardwareVersion { get; set; }
        string DeviceSerialnumber { get; set; }
        string DevicePlatformVersion { get; set; }
        
    }
}
