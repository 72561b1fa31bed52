using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision
{
    /// <summary>
    /// Weight provider class.
    /// </summary>
    public class WeightProvider : Sics.Balance.WeightProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WeightProvider" /> class.
        /// </summary>
        /// <param name="sicsClient">The instance of <see cref="ISicsClient" />.</param>
        public WeightProvider(ISicsClient sicsClient) : base(sicsClient)
        {
        }

        /// <summary>
        /// Gets a request to immediately get weight method. 
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The <see cref="Task{IWeightSample}" />.
        /// </returns>
        public override async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            // A 500 ms timeout is used when the caller gives none.
            return await GetCurrentSiWeight(cancellationToken, 500);
        }

        /// <summary>
        /// Gets a request to immediately get weight method with timeout. 
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="timeout">The value of timeout in ms.</param>
        /// <returns>
        /// The <see cref="Task{IWeightSample}" />.
        /// </returns>
        public override async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken, int timeout)
        {
            // This goes through the SI path, which returns the current weight at once without
            // waiting for it to settle.
            return await GetCurrentSiWeight(cancellationToken, timeout);
        }
    }
}
