/*
 * Implements the balance mode manager contract without acting on it: EnsureModeAsync completes at
 * once and ignores the mode, state handler and cancellation token.
 */
namespace PRIRONOR.Calralio.Balance.IndustryBalances
{
    using System.ComponentModel;
    using System.Threading;
    using System.Threading.Tasks;

    using Sics;

    public class BalanceModeManager : ObservableObject, IBalanceModeManager, INotifyPropertyChanged, ISharedExtension
    {
        public async Task EnsureModeAsync(BalanceMode mode, System.Action<BalanceModeManagerState> stateHandler, CancellationToken cancellationToken)
        {
            await Task.Delay(0);
        }
    }
}
