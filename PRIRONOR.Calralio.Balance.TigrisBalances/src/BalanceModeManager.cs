/*
 * Drives the balance into a requested mode through IBalance and reports progress through a state
 * callback supplied by the caller. The first EnsureModeAsync reads the current mode and switches
 * only when it differs. For Physical, it falls back to polling when the switch command is
 * rejected. The ICore overload wraps that call in a reconnect-and-retry loop for connection
 * failures.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
    public class BalanceModeManager : ObservableObject, IBalanceModeManager, ISharedExtension
    {
        private readonly IBalance _balance;

        public BalanceModeManager(IBalance balance)
        {
            if (balance == null)
            {
                throw new ArgumentNullException("balance");
            }

            _balance = balance;
        }

        /// <summary>
        /// stateHandler must be non-null whenever the current mode differs, because it is invoked
        /// before any switch.
        /// </summary>
        public async Task EnsureModeAsync(BalanceMode mode, Action<BalanceModeManagerState> stateHandler, CancellationToken cancellationToken)
        {
            BalanceMode currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
            if (currentMode == mode)
            {
                return;
            }

            if (mode == BalanceMode.Physical)
            {
                try
                {
                    stateHandler.Invoke(BalanceModeManagerState.InitializingPhysicalMode);
                    await _balance.SetBalanceModeAsync(mode, cancellationToken, true);
                }
                catch (Sics.SyntaxErrorException)
                {
                    // A rejected switch command is followed by polling the mode every 500 ms,
                    // skipping unparsable responses, until it matches or cancellation is
                    // requested.
                    stateHandler.Invoke(BalanceModeManagerState.CalibratingToPhysicalMode);
                    do
                    {
                        await Task.Delay(500, cancellationToken);

                        try
                        {
                            currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
                        }
                        catch (Sics.ResponseParsingException)
                        {
                            // ResponseParsingException comes if the balance has already switched in to requested mode
                        }
                    }
                    while (currentMode != mode && !cancellationToken.IsCancellationRequested);
                }

                // A further 5 s settle delay applies to Physical only, whether the switch
                // succeeded directly or through polling.
                await Task.Delay(5000, cancellationToken);
            }
            else
            {
                stateHandler.Invoke(BalanceModeManagerState.InitializingPhysicalMode);
                await _balance.SetBalanceModeAsync(mode, cancellationToken, true);
            }
        }

        public virtual async Task EnsureModeAsync(
            ICore core,
            BalanceMode mode,
            Action<BalanceModeManagerState> stateHandler,
            CancellationToken cancellationToken)
        {
            // Loops until a switch completes. Only a ConnectorException leads to another attempt;
            // any other exception ends the loop.
            while (true)
            {
                try
                {
                    await EnsureModeAsync(BalanceMode.Physical, stateHandler, cancellationToken);
                    break;
                }
                catch (Connector.ConnectorException)
                {
                    if (core.CoreState == CoreState.Activated)
                    {
                        await core.DisconnectAsync(cancellationToken);
                    }

                    // Reconnection ignores the caller's token, so it cannot be cancelled; the 5 s
                    // pause that follows can.
                    await core.ReconnectAsync(CancellationToken.None);
                    await Task.Delay(5000, cancellationToken);
                }
            }
        }
    }
}
