using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Specification
{
    /// <summary>
    /// Range definition with lower and upper limit, step and anchor.
    /// </summary>
    public interface ITotalRangeDefinition
    {
        int Dp { get; }
        Weight LowerLimit { get; }
        Weight UpperLimit { get; }
        int Step { get; }
        int Anchor { get; }
    }
}
