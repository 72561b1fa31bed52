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
        NotAffected, OnOff, TemperatureWarmup, Temporary, HoursTimerExpired, AdjustmentWeightCheck,
        // The names the Tigris balances (part 032) use.
        InclinationChange, Operator, Period, Program, Undefined, Weighing,
        // The names the moisture analyzers (part 027) use.
        [Display(ResourceType = typeof(Text), Name = nameof(Text.TimeIntervalFact))] Timer = TimeIntervalFact, [Display(ResourceType = typeof(Text), Name = nameof(Text.TemperatureFact))] TemperatureDifference = TemperatureFact, TimeAndTemperature = Weighing + 1, External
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
        // The names the Tigris balances (part 032) use.
        NotKnown = NotReadable, NotPresent = NotApplicable, NotPerformed = NotApplicable, Forced = NotAdjusted,
        // The names the laboratory balances (part 007) use.
        AdjustedWithWeight = Adjusted,
        // The names the OEM balances (part 028) use.
        Ok = Adjusted, Done = Adjusted, NotOk = NotAdjusted, All = NotAdjusted, MeasureFail = NotAdjusted, NotAvailable = NotApplicable,
        // The names the moisture analyzers (part 027) use.
        Executed = Adjusted, NotExecuted = NotAdjusted, NotExistent = NotApplicable, NotSupported = NotApplicable, Unknown = NotReadable,
        // The names the DropLet balances (part 017) use.
        Urgent = NotAdjusted
    }
}
