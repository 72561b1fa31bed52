/*
 * Brings the balance into a requested mode through IBalance and reports progress to a handler the
 * caller supplies. Entering Service mode first unlocks the managed command set. If that answers
 * with a syntax error, it polls the mode and reconnects the core on connection errors.
 */
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer
{
    public class BalanceModeManager : ObservableObject, IBalanceModeManager
    {
        private readonly ISicsClient _sicsClient;
        private readonly IBalance _balance;
        private readonly ICore _core;

        public BalanceModeManager(IBalance balance, ISicsClient sicsClient, ICore core)
        {
            if (balance == null)
            {
                throw new ArgumentNullException("balance");
            }
            if (sicsClient == null)
            {
                throw new ArgumentNullException("sicsClient");
            }
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            _balance = balance;
            _sicsClient = sicsClient;
            _core = core;
        }

        /// <summary>
        /// Returns at once if the device already reports the requested mode. Otherwise stateHandler
        /// gets Success before SetBalanceModeAsync runs, so Success is reported before the mode
        /// change completes.
        /// </summary>
        public async Task EnsureModeAsync(BalanceMode mode, Action<BalanceModeManagerState> stateHandler, CancellationToken cancellationToken)
        {
            var currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
            if (currentMode == mode)
            {
                // already in desired mode
                return;
            }
            if (mode == BalanceMode.Service)
            {
                try
                {
                    await _sicsClient.UnlockCommandSet(cancellationToken, CommandSet.Managed);
                    stateHandler(BalanceModeManagerState.Success);
                    await _balance.SetBalanceModeAsync(mode, cancellationToken, true);
                }
                catch (SyntaxErrorException)
                {
                    // A syntax error from the unlock or the mode change switches to polling every
                    // 500 ms until the reported mode matches or cancellation is requested. Parse
                    // errors while the device switches are ignored.
                    stateHandler(BalanceModeManagerState.Retrying);
                    do
                    {
                        await Task.Delay(500, cancellationToken);
                        try
                        {
                            currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
                        }
                        catch (ResponseParsingException)
                        {
                        }
                        catch (ConnectorException)
                        {
                            // On a connector error the core is disconnected if it is still
                            // connected, then reconnected with CancellationToken.None, so the
                            // caller's token cannot cut the reconnect short.
                            if (_core.CoreState == CoreState.Connected)
                            {
                                await _core.DisconnectAsync(cancellationToken);
                            }
                            await _core.ReconnectAsync(CancellationToken.None);
                        }
                    } while(currentMode != mode && !cancellationToken.IsCancellationRequested);
                }

                // Both Service paths end with a 5 s pause. This pause throws if the token is
                // cancelled, including after the polling loop ended because of cancellation.
                await Task.Delay(5000, cancellationToken);
            }
            else
            {
                stateHandler(BalanceModeManagerState.Success);
                await _balance.SetBalanceModeAsync(mode, cancellationToken, true);
            }
        }
    }
}
