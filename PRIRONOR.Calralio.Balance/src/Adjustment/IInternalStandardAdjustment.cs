using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.Adjustment
{
    /// <summary>
    /// Internal standard adjustment
    /// </summary>
    public interface IInternalStandardAdjustment
    {
        /// <summary>
        /// Executes the internal adjustment
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task ExecuteAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the result of the adjustment
        /// </summary>
        ExecutorResult Result { get; }
    }
}
