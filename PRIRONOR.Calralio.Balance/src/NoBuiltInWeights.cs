using System;
using System.Threading;
using System.Threading.Tasks;


namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// No bultinweights balance
    /// </summary>
    public class NoBuiltInWeights : IBuiltInWeights, ISharedExtension
    {

        /// <summary>
        /// False default
        /// </summary>
        public bool HasBuiltInWeights => false;

        /// <summary>
        /// NotSupportedException
        /// </summary>
        /// <param name="cancellationToken">Cancellationtoken</param>
        /// <returns>BuiltInWeightsState</returns>
        public Task<BuiltInWeightsState> GetState(CancellationToken cancellationToken)
        {
            // Callers should check HasBuiltInWeights first, because this type throws instead of
            // returning a state.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns 0
        /// </summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>Number of weights</returns>
        public Task<int> GetNumberOfWeights(CancellationToken cancellationToken)
        {
            // Reports zero weights and does not throw, so code that only counts weights runs
            // unchanged on this type.
            return Task.FromResult(0);
        }

        /// <summary>
        /// NotSupportedException
        /// </summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <param name="weight">BuiltInWeight</param>
        public Task ApplyWeight(CancellationToken cancellationToken, BuiltInWeight weight)
        {
            // Applying a weight is never possible here; HasBuiltInWeights is always false.
            throw new NotSupportedException();
        }
    }
}
