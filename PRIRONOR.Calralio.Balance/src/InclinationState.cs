using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Inclination states
    /// </summary>
    public enum InclinationState
    {
        /// <summary>
        /// Sensor not available
        /// </summary>
        [Display(Name = "SensorNotAvailable", ResourceType = typeof(Properties.Text))]
        SensorNotAvailable,

        /// <summary>
        /// Sensor within limits
        /// </summary>
        [Display(Name = "WithinLimits", ResourceType = typeof(Properties.Text))]
        WithinLimits,

        /// <summary>
        /// Sensor outside limits
        /// </summary>
        [Display(Name = "OutsideLimits", ResourceType = typeof(Properties.Text))]
        OutsideLimits,

        /// <summary>
        /// Sensor error
        /// </summary>
        [Display(Name = "SensorError", ResourceType = typeof(Properties.Text))]
        SensorError,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        [Display(Name = "WithinLimits", ResourceType = typeof(Properties.Text))] InWorkingRange = WithinLimits, [Display(Name = "OutsideLimits", ResourceType = typeof(Properties.Text))] OutsideOfWorkingRange = OutsideLimits, NearOutOfWorkingRange = 4, InLevelingRange, OutOfRangeX,
        // The names the Tigris balances (part 032) use.
        Busy, Corrected, Enabled, Half, Incorrect, Performed, Unchanged, Undefined, Unknown, [Display(Name = "SensorNotAvailable", ResourceType = typeof(Properties.Text))] None = SensorNotAvailable, [Display(Name = "WithinLimits", ResourceType = typeof(Properties.Text))] Ok = WithinLimits, [Display(Name = "SensorError", ResourceType = typeof(Properties.Text))] Error = SensorError,
        // The names the laboratory balances (part 007) use.
        [Display(Name = "WithinLimits", ResourceType = typeof(Properties.Text))] MeasuringEquipmentDeviceInToleranceDoNotCorrect = WithinLimits,
        // The names the OEM balances (part 028) use.
        [Display(Name = "SensorNotAvailable", ResourceType = typeof(Properties.Text))] Neutral = SensorNotAvailable, [Display(Name = "WithinLimits", ResourceType = typeof(Properties.Text))] Normal = WithinLimits,
        // The names the moisture analyzers (part 027) use.
        Uncalibrated = Unknown + 1, Catched, InclinationDisabled, InclinationToStart, Disabled, [Display(Name = "SensorNotAvailable", ResourceType = typeof(Properties.Text))] NotSupported = SensorNotAvailable, InclinationEnabled = Enabled,
        // The names the MarcoPolo balances (part 026) use.
        [Display(Name = "WithinLimits", ResourceType = typeof(Properties.Text))] Levelled = WithinLimits
    }
}
