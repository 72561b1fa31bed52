/*
 * Runs a change history read for these balances by starting the provider's asynchronous read and
 * translating its failures.
 */
using System;
using System.Threading.Tasks;

using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Connector;

using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Histories.ChangeHistory
{
    public class ChangeHistoryActivity : Calralio.Balance.History.ChangeHistoryActivity
    {
        public ChangeHistoryActivity(ChangeHistoryProvider historyProvider, IBalanceModeManager modeManager, IBalance balance, ICore core, IEventNotifier eventNotifier)
          : base(historyProvider, modeManager, balance, core, eventNotifier)
        {
        }

        /// <summary>
        /// Marks the activity as running, keeps the read task in CurrentTask and awaits it.
        /// Cancellation returns quietly because the inner catch handles it before the outer ones. A
        /// ConnectorException becomes a ConnectionRequiredException, and any other exception is
        /// rethrown wrapped with the instrument-busy instruction text.
        /// </summary>
        public override async Task Start()
        {
            try
            {
                State = ChangeHistoryState.Running;

                try
                {
                    CurrentTask = _historyProvider.ReadHistoryAsync(this.CancellationTokenSource.Token);
                    await CurrentTask;
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception e)
            {
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }
        }
    }
}
