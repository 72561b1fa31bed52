/*
 * Reads weights from the balance asynchronously, current, stable or SI, zeroes it, and lists its
 * selectable units.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.Weighing
{
    public interface IWeightProvider
    {
        Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken);
        Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken, int timeout);
        /// <summary>
        /// The stable reading takes no timeout, and the SI reading comes only with one.
        /// </summary>
        Task<IWeightSample> GetStableWeight(CancellationToken cancellationToken);
        Task<IWeightSample> GetCurrentSiWeight(CancellationToken cancellationToken, int timeout);
        Task Zero(CancellationToken cancellationToken);
        Task<IEnumerable<Unit>> GetSelectableUnits(CancellationToken cancellationToken);
    }
}
