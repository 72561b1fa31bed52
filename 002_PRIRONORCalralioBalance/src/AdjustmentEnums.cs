using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Display names come from localized resources, so each member needs a matching Text entry.
    /// </summary>
    public enum AdjustmentTrigger
    {
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Manual))]
        Manual,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.TemperatureFact))]
        TemperatureFact,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.TimeIntervalFact))]
        TimeIntervalFact,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.DayAndTimeFact))]
        DayAndTimeFact,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.StartupFact))]
        StartupFact,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Automatic))]
        Automatic,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        NotAffected, OnOff, TemperatureWarmup, Temporary, HoursTimerExpired, AdjustmentWeightCheck
    }

    /// <summary>
    /// NotReadable is separate from NotAdjusted: it means the state could not be read, not that no
    /// adjustment was made.
    /// </summary>
    public enum AdjustmentState
    {
        NotReadable,
        Adjusted,
        NotAdjusted,
        NotApplicable,
    }
}
