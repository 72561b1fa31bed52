/*
 * Extends the repeatability result with a settable display unit and a read-only tolerance, both
 * expressed as weighing types.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// IInternalRepeatabilityBaseTestResult Interface
    /// </summary>
    public interface IInternalRepeatabilityBaseTestResult : IRepeatabilityBaseTestResult
    {
        Unit DisplayUnit { get; set; }
        Weight Tolerance { get; }
    }
}
