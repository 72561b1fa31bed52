/*
 * Brings a balance into a requested mode, with special handling for entering weighing mode, where
 * the balance may stop answering or drop the connection while it switches. The first
 * EnsureModeAsync reads the current mode, returns early when it already matches, and otherwise
 * sets it. If a weighing switch fails, it polls and reconnects once; progress is reported through
 * stateHandler. The overload taking a core wraps it and repeats the whole attempt after every
 * ConnectorException that escapes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx
{
    public class BalanceModeManager : ObservableObject, IBalanceModeManager
    {
        #region Fields

        /// <summary>
        /// Required, since the constructor rejects null, while core is stored as given and used
        /// only for the reconnect during the weighing wait.
        /// </summary>
        private readonly IBalance _balance;
        private ICore _core;
        #endregion

        #region Constructors

        public BalanceModeManager(IBalance balance, ICore core)
        {
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }
            _balance = balance;
            _core = core;
        }

        #endregion

        #region IBalanceModeManager Members

        public async Task EnsureModeAsync(BalanceMode mode, Action<BalanceModeManagerState> stateHandler, CancellationToken cancellationToken)
        {
            // Allows only one disconnect/connect cycle per call, however many times the connection
            // is lost.
            bool tryNewConnection = true;
            BalanceMode currentMode = await _balance.GetBalanceModeAsync(cancellationToken);

            if (currentMode == mode)
            {
                return;
            }

            if (mode == BalanceMode.Weighing)
            {
                // Handle the non-standard weighing mode entering

                try
                {
                    // Try the switching without waiting
                    stateHandler(BalanceModeManagerState.SwitchingMode);
                    // If the switch succeeds, the method returns at once and skips the final 5 s
                    // wait.
                    await _balance.SetBalanceModeAsync(mode, cancellationToken, true);
                    return;
                }
                catch (Exception)
                {
                    // Something went wrong first time, may be wait
                    stateHandler(BalanceModeManagerState.WaitingForTheBalance);
                    // Loops until the mode read back matches or cancellation is requested; there
                    // is no attempt limit.
                    do
                    {
                        try
                        {
                            int state = 0;
                            try
                            {
                                // A probe command. A ConnectorException here marks the connection
                                // as lost. ResponseParsingException and LogicErrorException fall
                                // to the outer catches, and anything else leaves the method.
                                await _balance.IsApprovedModel(cancellationToken);
                                await Task.Delay(1000, cancellationToken);
                            }
                            catch (ConnectorException)
                            {
                                state = 1;// connection lost
                            }
                            
                            if (state == 1 && tryNewConnection)
                            {
                                try
                                {
                                    // Errors from disconnect and connect are ignored; the probe
                                    // that follows decides whether the link works.
                                    await _core.DisconnectAsync(cancellationToken);
                                    await Task.Delay(1000, cancellationToken);
                                }
                                catch (Exception) { }
                                try
                                {
                                    await _core.ConnectAsync(cancellationToken);
                                    await Task.Delay(5000, cancellationToken);
                                }
                                catch (Exception) { }

                                tryNewConnection = false; // try second time only once
                            }

                            // A ConnectorException from this second probe is not caught here and
                            // leaves the method. The core-taking overload handles that case by
                            // reconnecting.
                            await _balance.IsApprovedModel(cancellationToken);

                            // If the previous command worked, try to get the mode
                            currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
                        }
                        catch (ResponseParsingException)
                        {
                            // Expect the instrument's restarting process, go on waiting
                        }
                        catch (LogicErrorException)
                        {
                            // Expect the instrument's restarting process, go on waiting
                        }

                    } while (currentMode != mode && !cancellationToken.IsCancellationRequested);
                }

                // Wait for the balance to get ready
                await Task.Delay(5000, cancellationToken);
            }
            else
            {
                // Other modes are set directly with no retry, so any failure reaches the caller.
                stateHandler(BalanceModeManagerState.SwitchingMode);
                await _balance.SetBalanceModeAsync(mode, cancellationToken, true);
            }

        }
        /// <summary>
        /// Retries until the balance is in the requested mode, reconnecting after each
        /// ConnectorException.
        /// </summary>
        public async Task EnsureModeAsync(
            ICore core,
            BalanceMode mode,
            Action<BalanceModeManagerState> stateHandler,
            CancellationToken cancellationToken)
        {
            // Each pass retries the full EnsureModeAsync. Only ConnectorException is retried, and
            // any other exception ends the loop.
            while (true)
            {
                try
                {
                    await EnsureModeAsync(mode, stateHandler, cancellationToken);
                    break;
                }
                catch (ConnectorException)
                {
                    // A connection reported as lost is torn down before ReconnectAsync is called.
                    if (core.CoreState == CoreState.ConnectionLost)
                    {
                        await core.DisconnectAsync(cancellationToken);
                    }

                    // ReconnectAsync is passed CancellationToken.None, so cancelling the caller
                    // cannot interrupt it; the delay after it does honor the token.
                    await core.ReconnectAsync(CancellationToken.None);

                    // It is safest to wait for emulator to start up
                    await Task.Delay(5000, cancellationToken);
                }
            }
        }
        #endregion

    }
}
