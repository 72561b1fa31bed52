/*
 * Brings the balance into a requested mode and returns at once if the balance already reports it.
 * Switching into Lab mode first unlocks the extended SICS command set. If the balance answers with
 * a syntax error, the operator is asked to confirm on the balance, and the mode is polled until it
 * matches. Any other mode is set directly, and progress goes to the caller through the state
 * callback.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class BalanceModeManager : ObservableObject, IBalanceModeManager, ISharedExtension
    {
        private readonly ISicsClient _sicsClient;
        private readonly IBalance _balance;

        /// <summary>
        /// Only balance is null-checked; sicsClient is stored as given and is used only on the Lab
        /// path.
        /// </summary>
        public BalanceModeManager(IBalance balance, ISicsClient sicsClient)
        {
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }

            _balance = balance;
            _sicsClient = sicsClient;
        }

        public async Task EnsureModeAsync(BalanceMode mode, Action<BalanceModeManagerState> stateHandler,
            CancellationToken cancellationToken)
        {
            var currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
            if (currentMode == mode)
            {
                return;
            }

            if (mode == BalanceMode.Lab)
            {
                try
                {
                    // The unlock must succeed before the mode change is sent, so SwitchingMode is
                    // reported only after it returns without error.
                    await _sicsClient.UnlockCommandSet(cancellationToken, CommandSet.Extended);
                    stateHandler(BalanceModeManagerState.SwitchingMode);
                    await _balance.SetBalanceModeAsync(mode, cancellationToken, true);
                }
                catch (SyntaxErrorException)
                {
                    // A SyntaxErrorException from the unlock or from the set call means the switch
                    // must be confirmed by hand; polling every 500 ms then runs until the read
                    // mode equals the target, and otherwise only cancelling the token ends it.
                    stateHandler(BalanceModeManagerState.ConfirmOnBalance);
                    do
                    {
                        await Task.Delay(500, cancellationToken);
                        try
                        {
                            // A reply that cannot be parsed leaves currentMode at its last value,
                            // so the loop just tries again.
                            currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
                        }
                        catch (ResponseParsingException)
                        {
                            // no-op.
                        }
                    }
                    while (currentMode != mode);
                }
            }
            else
            {
                stateHandler(BalanceModeManagerState.SwitchingMode);
                await _balance.SetBalanceModeAsync(mode, cancellationToken, true);
            }
        }
    }
}
