/*
 * Linearity test spec adding reference weight, tolerance, maximum capacity and an Absolute flag to
 * the base values.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Specification
{
    public interface ILinearitySpecification : ITestSpecification
    {
        Weight ReferenceWeight { get; }
        Weight Tolerance { get; }
        Weight MaxCapacity { get; }
        bool Absolute { get; }
    }
}
