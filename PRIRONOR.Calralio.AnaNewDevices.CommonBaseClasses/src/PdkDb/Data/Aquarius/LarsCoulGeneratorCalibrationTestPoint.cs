using System;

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
    public class LarsCoulGeneratorCalibrationTestPoint: GenericRecord
    {
        /// <summary>
        /// Index number of result
        /// </summary>
        public long index { get; set; }
        /// <summary>
        /// Status of this single point; it is kept apart from the loop status in the parent
        /// parameters.
        /// </summary>
        public EAquariusStatus test { get; set; }
        /// <summary>
        /// Measured and target current each carry their own unit, so compare them only once the
        /// units match.
        /// </summary>
        public decfloat measured_generator_current { get; set; }
        public ECommonUnit measured_generator_current_unit { get; set; }
        public decfloat target_generator_current { get; set; }
        public ECommonUnit target_generator_current_unit { get; set; }
    }
}
#pragma warning restore 1591
