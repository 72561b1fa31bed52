
#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// Results of a single test point from the calibration test loop.
    /// </summary>
    public class LarsDDrivePistonCalibrationTestPoint: GenericRecord
    {
        /// <summary>
        /// Position of the point within its calibration loop.
        /// </summary>
        public long index { get; set; }
        /// <summary>
        /// Overall status of test point
        /// </summary>
        public EAquariusStatus test { get; set; }
        /// <summary>
        /// Piston position measured during approach from position in drive steps
        /// </summary>
        public decfloat measured_position { get; set; }
        /// <summary>
        /// Usually drive steps according to the comment above, but the unit field decides.
        /// </summary>
        public ECommonUnit measured_position_unit { get; set; }
        /// <summary>
        /// Target position in drive steps
        /// </summary>
        public decfloat abs_target_position { get; set; }
        /// <summary>
        /// Compare with measured_position only when both unit fields agree.
        /// </summary>
        public ECommonUnit abs_target_position_unit { get; set; }
    }
}
#pragma warning restore 1591
