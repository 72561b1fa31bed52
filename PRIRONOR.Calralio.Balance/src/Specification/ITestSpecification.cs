/*
 * Base values each shown test spec shares: D1, D2, two capacities and the unit.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Specification
{
    public interface ITestSpecification
    {
        Weight D1 { get; }
        Weight D2 { get; }
        Weight Capacity1 { get; }
        Weight Capacity2 { get; }
        Unit Unit { get; }
    }
}
