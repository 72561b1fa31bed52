using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Manages the balance mode.
    /// </summary>
    public interface IBalanceModeManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Ensures to be in the specified balance mode asynchronously.
        /// </summary>
        /// <param name="mode">The wanted balance mode.</param>
        /// <param name="stateHandler">A delegate which is invoked if the current balance mode state changes.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task EnsureModeAsync(BalanceMode mode, Action<BalanceModeManagerState> stateHandler, CancellationToken cancellationToken);
    }
}
