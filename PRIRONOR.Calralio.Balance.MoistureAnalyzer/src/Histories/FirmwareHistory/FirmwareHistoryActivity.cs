/*
 * Loads the firmware history on activation by asking the history provider to read it, and logs any
 * failure before passing it on. Connector, invalid-operation and cancellation errors are rethrown
 * unchanged. Any other exception is wrapped in a new exception whose message is the
 * instrument-busy instruction.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory
{
    /// <summary>
    ///     Represents a firmware history activity that extends the firmware history activity.
    /// </summary>
    public class FirmwareHistoryActivity : PRIRONOR.Calralio.Balance.History.FirmwareHistoryActivity
    {
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        ///     Initializes a new instance of the <see cref="FirmwareHistoryActivity"/> class.
        /// </summary>
        /// <param name="historyProvider">A provider interface for the history.</param>
        public FirmwareHistoryActivity(FirmwareHistoryProvider historyProvider, ICore core) : base(historyProvider, core) { }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The provider given to the constructor does the reading and fills its own item
                // list; nothing is returned here.
                await HistoryProvider.ReadHistoryAsync(cancellationToken);
            }
            catch (ConnectorException e)
            {
                Logger.Error(e);
                // A bare throw keeps the original stack trace, so callers can still catch these
                // three exception types by type.
                throw;
            }
            catch (InvalidOperationException e)
            {
                Logger.Error(e);
                throw;
            }
            catch (OperationCanceledException e)
            {
                Logger.Error(e);
                throw;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                // Every other exception type reaches the caller only as a plain Exception, with
                // the original kept as its inner exception.
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }
        }
    }
}
