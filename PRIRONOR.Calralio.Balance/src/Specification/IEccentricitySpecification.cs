/*
 * Eccentricity test spec: number of points, reference weight and tolerance weight, on top of the
 * base ITestSpecification values.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Specification
{
    public interface IEccentricitySpecification : ITestSpecification
    {
        int Points { get; }
        Weight ReferenceWeight { get; }
        Weight ToleranceWeight { get; }
    }
}
