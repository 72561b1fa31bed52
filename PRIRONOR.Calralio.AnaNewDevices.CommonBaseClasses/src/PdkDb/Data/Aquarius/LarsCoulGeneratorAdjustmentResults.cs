
/*
 * Holds the outcome of one generator adjustment step, and is the element type of
 * adjustment_results in LarsCoulGeneratorAdjustmentResultRecord. Each step records its index and
 * status, the current mode, and the current, former current, target current and relative standard
 * deviation.
 */
#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// Results of single current steps of the generator.
    /// </summary>
    public class LarsCoulGeneratorAdjustmentResults: GenericRecord
    {
        public long index { get; set; }
        public EAquariusStatus status { get; set; }
        public ELarsCoulGeneratorCurrent generator_current_mode { get; set; }
        /// <summary>
        /// Each decfloat value is paired with the ECommonUnit property right after it, so change or
        /// read the two together.
        /// </summary>
        public decfloat generator_current { get; set; }
        public ECommonUnit generator_current_unit { get; set; }
        public decfloat generator_former_current { get; set; }
        public ECommonUnit generator_former_current_unit { get; set; }
        public decfloat generator_target_current { get; set; }
        public ECommonUnit generator_target_current_unit { get; set; }
        public decfloat rel_std_dev { get; set; }
        public ECommonUnit rel_std_dev_unit { get; set; }
    }
}
#pragma warning restore 1591
