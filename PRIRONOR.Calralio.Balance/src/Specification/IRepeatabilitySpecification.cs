/*
 * Repeatability spec: points, reference and tolerance weights, plus two nullable decimal
 * fine-range values that may be absent.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Specification
{
    public interface IRepeatabilitySpecification : ITestSpecification
    {
        int Points { get; }
        Weight ReferenceWeight { get; }
        Weight ToleranceWeight { get; }
        decimal? RepTolWtValuePlusFineRange { get; }
        decimal? RepRefWtValueFineRange { get; }
    }
}
