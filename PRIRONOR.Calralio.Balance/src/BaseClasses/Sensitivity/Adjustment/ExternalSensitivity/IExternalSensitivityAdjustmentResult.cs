/*
 * Read-only outcome of an external sensitivity adjustment: the executor result, the deviation as a
 * Weight, and the measurement of the test weight.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity
{
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// IExternalSensitivityAdjustmentResult Interface
    /// </summary>
    public interface IExternalSensitivityAdjustmentResult
    {
        ExecutorResult TestResult { get; }
        Weight Deviation { get; }
        ExternalSensitivityMeasurement TestWeightMeasurement { get; }
    }
}
