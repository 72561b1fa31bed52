/*
 * Sensitivity spec with reference, tolerance and conventional weights and the weight class as
 * text.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Specification
{
    public interface ISensitivitySpecification : ITestSpecification
    {
        Weight ReferenceWeight { get; }
        Weight Tolerance { get; }
        Weight ConventionalWeight { get; }
        string WeightClassString { get; }
    }
}
