/*
 * Adds change notification and one asynchronous, cancellable call that takes a target BalanceMode
 * and reports BalanceModeManagerState values through a callback.
 */
using PRIRONOR.Calralio.Balance;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Checkweigher
{
    public interface IBalanceModeManager
        : Balance.IBalanceModeManager, INotifyPropertyChanged
    {
        Task EnsureModeAsync(ICore core, BalanceMode mode, Action<BalanceModeManagerState> stateHandler, CancellationToken cancellationToken);
    }
}
