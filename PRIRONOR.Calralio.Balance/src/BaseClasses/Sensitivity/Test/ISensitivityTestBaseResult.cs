/*
 * Read-only outcome of a sensitivity test: a TestResult, the deviation as a Weight, and the
 * measurement of the test weight.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test
{
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// ISensitivityTestBaseResult Interface
    /// </summary>
    public interface ISensitivityTestBaseResult
    {
        TestResult TestResult { get; }
        Weight Deviation { get; }
        SensitivityTestBaseMeasurement TestWeightMeasurement { get; }
    }
}
