using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Gets and sets information about built-in weight features
    /// </summary>
    public interface IBuiltInWeights
    {
        /// <summary>
        /// Determines whether built in weights are available or not
        /// </summary>
        bool HasBuiltInWeights { get; }

        /// <summary>
        /// Gets the state of the built-in weights
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<BuiltInWeightsState> GetState(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the number of weight positions
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<int> GetNumberOfWeights(CancellationToken cancellationToken);

        /// <summary>
        /// Applies the weight
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="weight">The weight to be changed to.</param>
        /// <returns></returns>
        Task ApplyWeight(CancellationToken cancellationToken, BuiltInWeight weight);
    }
}
