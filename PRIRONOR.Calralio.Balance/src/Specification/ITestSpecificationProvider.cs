/*
 * Fetches test specifications asynchronously, one method per test kind, each taking a cancellation
 * token. GetTestSpecification instead picks by a SpecificationTest value and returns only the base
 * ITestSpecification, so its callers get the shared values unless they convert the result.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.Specification
{
    public interface ITestSpecificationProvider
    {
        /// <summary>
        /// Returns the base values alone, with no test kind chosen.
        /// </summary>
        Task<ITestSpecification> GetSpecification(CancellationToken cancellationToken);
        Task<IRepeatabilitySpecification> GetRepeatabilitySpecification(CancellationToken cancellationToken);
        /// <summary>
        /// The low-load variant returns the same IRepeatabilitySpecification type as the plain
        /// repeatability call, so the two differ only in content.
        /// </summary>
        Task<IRepeatabilitySpecification> GetRepeatabilityLowLoadSpecification(CancellationToken cancellationToken);
        Task<IRepeatabilityAbaSpecification> GetRepeatabilityAbaSpecification(CancellationToken cancellationToken);
        Task<IEccentricitySpecification> GetEccentricitySpecification(CancellationToken cancellationToken);
        Task<IMcEccentricitySpecification> GetMcEccentricitySpecification(CancellationToken cancellationToken);
        Task<ISensitivitySpecification> GetSensitivitySpecification(CancellationToken cancellationToken);
        Task<IMcSensitivityTestSpecification> GetMcSensitivityTestSpecification(CancellationToken cancellationToken);
        Task<ILinearitySpecification> GetLinearitySpecification(CancellationToken cancellationToken);
        Task<IMcLinearityDifferentialSpecification> GetMcLinearityDifferentialSpecification(CancellationToken cancellationToken);

        Task<ITestSpecification> GetTestSpecification(CancellationToken cancellationToken, SpecificationTest specificationTest);
    }
}
