/*
 * Finishes a type-data load on OEM balances. It stops the balance display tool and sends XP0400.
 * If the connection fails, it reconnects through the core and restarts the display tool. Any other
 * failure in these steps is ignored.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances.TypeData
{
    public class TypeDataLoader : TypeDataBaseLoader
    {
        private readonly ICore _core;

        public TypeDataLoader(ISicsClient sicsClient, ITypeDataStore typeDataStore, ICore core) : base(sicsClient, typeDataStore)
        {
            if (core == null) throw new System.ArgumentNullException("core");
            _core = core;
        }

        protected override async Task LoadEndSteps(CancellationToken cancellationToken)
        {
            try
            {
                // The display tool is stopped before XP0400 is sent. It is restarted only on the
                // connection-failure path.
                _core.StopTool(typeof(Tools.BalanceDisplay).FullName);
                await new StatusCommand(SicsClient, "XP0400").ExecuteAsync(cancellationToken, parseResponse: false);
            }
            catch (Connector.ConnectorException)
            {
                // In the CONNECTED_ERRORB state the core is disconnected first, so the reconnect
                // starts from a clean disconnect.
                if (_core.CoreState == CoreState.CONNECTED_ERRORB)
                {
                    await _core.DisconnectAsync(cancellationToken);
                }
                // CancellationToken.None is used so that a cancelled load still reconnects.
                await _core.ReconnectAsync(CancellationToken.None);
                await _core.StartToolAsync(typeof(Tools.BalanceDisplay).FullName);
            }
            catch (Exception)
            {
            }
        }
    }
}
