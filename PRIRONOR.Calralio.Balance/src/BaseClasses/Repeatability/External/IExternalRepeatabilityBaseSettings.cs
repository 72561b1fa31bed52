/*
 * Settings for external-weight repeatability tests. The weight class, tare weight, zero-reading
 * flag and low-load flag are all settable, and whether low load is offered is asked through a
 * method.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External
{
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// IExternalRepeatabilityBaseSettings Interface
    /// </summary>
    public interface IExternalRepeatabilityBaseSettings : IRepeatabilityBaseSettings
    {
        WeightClass WeightClass { get; set; }

        Weight TareWeight { get; set; }

        bool IsUsingZeroReading { get; set; }

        bool IsTestAtLowLoad { get; set; }

        bool IsLowLoadAvailable();
    }
}
