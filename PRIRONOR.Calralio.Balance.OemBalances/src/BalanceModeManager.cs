/*
 * Switches the balance into a requested mode and reports progress through a state callback. It
 * first reads the current mode and returns at once if the balance is already there. Modes other
 * than PrePlot are set directly. PrePlot first needs the Service command set unlocked. If the
 * balance answers that step with a syntax error, the callback gets UnlockNeeded and the method
 * polls until the mode changes by some outside action.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances
{
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public class BalanceModeManager : ObservableObject, IBalanceModeManager, ISharedExtension
    {
        private readonly ISicsClient _sicsClient;
        private readonly IBalance _balance;

        public BalanceModeManager(IBalance balance, ISicsClient sicsClient)
        {
            // The balance is required; the SICS client is not checked here.
            _balance = balance ?? throw new ArgumentNullException(nameof(balance));
            _sicsClient = sicsClient;
        }

        public async Task EnsureModeAsync(BalanceMode mode, Action<BalanceModeManagerState> stateHandler, CancellationToken cancellationToken)
        {
            var currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
            if (currentMode == mode)
            {
                return;
            }

            if (mode != BalanceMode.PrePlot)
            {
                stateHandler(BalanceModeManagerState.ChangeModeRequested);
                await _balance.SetBalanceModeAsync(mode, cancellationToken);
                return;
            }

            try
            {
                // The client must also implement ISicsProcessor, or the cast throws
                // InvalidCastException.
                await ((ISicsProcessor)_sicsClient).UnlockCommandSet(cancellationToken, CommandSet.Service);
                stateHandler(BalanceModeManagerState.ChangeModeRequested);

                await _balance.SetBalanceModeAsync(mode, cancellationToken);
            }
            catch (Sics.SyntaxErrorException)
            {
                stateHandler(BalanceModeManagerState.UnlockNeeded);
                // Polls every 500 ms and ends only when the mode matches or the token is
                // cancelled, in which case Task.Delay throws.
                do
                {
                    await Task.Delay(500, cancellationToken);
                    try
                    {
                        // A response that cannot be parsed is ignored, so currentMode keeps its
                        // old value and polling continues.
                        currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
                    }
                    catch (Sics.ResponseParsingException)
                    {
                    }
                }
                while (currentMode != mode);
            }
        }
    }
}
