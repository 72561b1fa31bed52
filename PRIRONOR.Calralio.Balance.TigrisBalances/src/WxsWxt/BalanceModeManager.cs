/*
 * Retries the base class's mode change until it returns. Each ConnectorException triggers a
 * reconnect of the core, preceded by a disconnect when the core reports an invalid app version,
 * and then the loop tries again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt
{
    public class BalanceModeManager : TigrisBalances.BalanceModeManager
    {
        public BalanceModeManager(IBalance balance) : base(balance)
        {
        }

        public override async Task EnsureModeAsync(ICore core, BalanceMode mode, Action<BalanceModeManagerState> stateHandler, CancellationToken cancellationToken)
        {
            while (true)
            {
                try
                {
                    await EnsureModeAsync(mode, stateHandler, cancellationToken);
                    break;
                }
                catch (ConnectorException)
                {
                    if (core.CoreState == CoreState.InvalidAppVersion)
                    {
                        await core.DisconnectAsync(cancellationToken);
                    }
                    // Reconnect ignores the caller's token. The loop ends only when the mode call
                    // returns or throws something other than ConnectorException.
                    await core.ReconnectAsync(CancellationToken.None);
                }
            }
        }
    }
}
