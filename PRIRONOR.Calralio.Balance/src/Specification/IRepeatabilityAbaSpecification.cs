/*
 * Repeatability spec adding an ABA tolerance weight and an integer stabilization time.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Specification
{
    public interface IRepeatabilityAbaSpecification : IRepeatabilitySpecification
    {
        Weight ToleranceWeightAba { get; }
        int StabilizationTime { get; }
    }
}
