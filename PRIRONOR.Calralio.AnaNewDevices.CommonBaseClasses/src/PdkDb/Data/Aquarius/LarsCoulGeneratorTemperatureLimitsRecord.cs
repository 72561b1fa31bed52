
#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// Limits used for pre-operational generator calibration or test.
    /// <p>
    /// Only if the resulting temperature is within these limits, a calibration or test shall be performed. Otherwise the method execution is aborted due to not valid temperature.
    /// </p>
    /// </summary>
    public class LarsCoulGeneratorTemperatureLimitsRecord: GenericRecord
    {
        /// <summary>
        /// Each limit has its own unit field; a temperature checked against these must be in the
        /// same unit, or the in-range test is meaningless.
        /// </summary>
        public decfloat lower_temperature_limit { get; set; }
        public ECommonUnit lower_temperature_limit_unit { get; set; }
        public decfloat upper_temperature_limit { get; set; }
        public ECommonUnit upper_temperature_limit_unit { get; set; }
    }
}
#pragma warning restore 1591
