/*
 * Linearity spec extended with an integer stabilization time.
 */
namespace PRIRONOR.Calralio.Balance.Specification
{
    public interface IMcLinearityDifferentialSpecification: ILinearitySpecification
    {
        int StabilizationTime { get; }
    }
}
