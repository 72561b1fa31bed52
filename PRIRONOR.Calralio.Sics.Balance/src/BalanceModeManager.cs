/*
 * Brings the balance into a requested mode and reports progress through a state callback. If the
 * balance is already in that mode, it returns without calling the callback. If service mode must
 * be entered by hand, it reports the wait, polls the mode every 500 ms until it matches, then
 * waits for a stable weight if the balance is tilted out of range. Any other change is set
 * directly by command.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class BalanceModeManager : ObservableObject, IBalanceModeManager
    {
        private readonly IBalance _balance;
        private readonly IWeightProvider _weightProvider;

        public BalanceModeManager(IBalance balance, IWeightProvider weightProvider)
        {
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }
            if (weightProvider == null)
            {
                throw new ArgumentNullException(nameof(weightProvider));
            }

            _balance = balance;
            _weightProvider = weightProvider;
        }

        public async Task EnsureModeAsync(BalanceMode mode, Action<BalanceModeManagerState> stateHandler, CancellationToken cancellationToken)
        {
            var currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
            if (currentMode == mode)
            {
                return;
            }

            // The manual-switch query is only sent when Service is requested, because the && stops
            // the check for other modes.
            if (mode == BalanceMode.Service && await _balance.IsManualSwitchingToServiceModeRequired(cancellationToken))
            {
                stateHandler(BalanceModeManagerState.WaitingForSwitchingToServiceMode);

                // The loop has no limit on the number of polls. It ends only when the requested
                // mode is read back, or when cancellation makes Task.Delay or the mode query
                // throw.
                do
                {
                    await Task.Delay(500, cancellationToken);
                    try
                    {
                        currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
                    }
                    // We don't know how the balance handles the communication during the change of the mode, so we ignore errors as long we are not in the requested mode.
                    catch (CommandFailedException) { }
                }
                while (currentMode != mode);

                var inclinationState = await _balance.GetInclinationState(cancellationToken);
                if (inclinationState == InclinationState.OutOfRangeX)
                {
                    // We have to know that the balance is corrected, therefore we ignore the received value
                    await _weightProvider.GetStableWeight(cancellationToken);
                }
            }
            else
            {
                // The callback is invoked before the command, so the caller sees SwitchingMode
                // even if setting the mode then fails.
                stateHandler(BalanceModeManagerState.SwitchingMode);
                await _balance.SetBalanceModeAsync(mode, cancellationToken, true);
            }
        }
    }
}
