using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Reads and writes the pipette check tolerance as a whole percent value. Both calls are
    /// asynchronous and take a cancellation token, so a cancelled request may leave the balance
    /// setting unchanged.
    /// </summary>
    public interface IPipetteCheck
    {
        /// <summary>
        /// Gets the tolerance in percent async
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<int> GetTolerancePercentAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the tolerance percentual
        /// </summary>
        /// <param name="tolerance">The tolerance in percent async.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task SetTolerancePercentAsync(int tolerance, CancellationToken cancellationToken);
    }
}
