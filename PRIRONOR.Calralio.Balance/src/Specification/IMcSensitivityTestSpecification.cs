/*
 * Sensitivity spec extended with an integer stabilization time.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Specification
{
    public interface IMcSensitivityTestSpecification : ISensitivitySpecification
    {
        int StabilizationTime { get; }
    }
}
