using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Specification;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification
{
    /// <summary>
    /// Gives the specifications of the tests and adjustments of these balances; each falls back to one built from
    /// the balance (its test or adjustment weight) when DSM holds none.
    /// </summary>
    public interface ITestSpecificationProvider : Calralio.Balance.Specification.ITestSpecificationProvider
    {
        Task<IRepeatabilitySpecification> GetRepeatabilityTestSpecification(CancellationToken cancellationToken);

        Task<ISensitivitySpecification> GetSensitivityTestSpecification(CancellationToken cancellationToken);

        Task<ISensitivitySpecification> GetSensitivityAdjustmentSpecification(CancellationToken cancellationToken);

        Task<ILinearitySpecification> GetLinearityTestSpecification(CancellationToken cancellationToken);

        Task<ILinearitySpecification> GetLinearityAdjustmentSpecification(CancellationToken cancellationToken);
    }
}
