/*
 * Eccentricity spec extended with an integer stabilization time.
 */
namespace PRIRONOR.Calralio.Balance.Specification
{
    public interface IMcEccentricitySpecification : IEccentricitySpecification
    {
        int StabilizationTime { get; }
    }
}
