
#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// Additional information about the method for pre-operationally calibration or test of the coulometric generator can be retrieved from these records.
    /// With the information in these records it is possible to understand the accuracy of the test and whether the coulometric module is adequately adjusted.
    /// <p>
    /// If the test frequency of this method in a laboratory is high enough to guarantee the accuracy, for a few systems it is possible to downsize the number of results by deactivate this method. 
    /// But for better and critical systems we recommend to perform the calibration as described.
    /// </p>
    /// </summary>
    public class LarsCoulGeneratorCalibrationParameters: GenericRecord
    {
        /// <summary>
        /// Status of this test loop as a whole; each measured value also carries its own status.
        /// </summary>
        public EAquariusStatus test { get; set; }
        public ELarsCoulGeneratorCurrent generator_current_mode { get; set; }
        /// <summary>
        /// Replicates, delay, break and interval are plain ints with no unit field, so their unit
        /// is fixed by the method that writes them.
        /// </summary>
        public int number_of_replicates { get; set; }
        public int delay_time { get; set; }
        public int break_time { get; set; }
        public int interval { get; set; }
        /// <summary>
        /// Measured values of one test loop.
        /// </summary>
        public LarsCoulGeneratorCalibrationTestPoint[] measured_values { get; set; }
    }
}
#pragma warning restore 1591
