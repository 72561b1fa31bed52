/*
 * Specializes the shared firmware history activity so that activation reads the balance's history
 * through the provider and reports failures in a fixed way. Connector, invalid-operation and
 * cancellation exceptions are logged and rethrown unchanged, so callers can still tell them apart.
 * Any other exception is logged and replaced by a generic exception carrying the instrument-busy
 * message, with the original kept as inner exception.
 */
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.FirmwareHistory
{
    public class FirmwareHistoryActivity: Balance.History.FirmwareHistoryActivity
    {
        private static readonly ILogger Logger = new Logger();

        public FirmwareHistoryActivity(FirmwareHistoryProvider historyProvider, ICore core) 
            : base(historyProvider, core)
        {
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                await HistoryProvider.ReadHistoryAsync(cancellationToken);
            }
            catch (ConnectorException ex)
            {
                Logger.Error(ex);
                throw;
            }
            catch (InvalidOperationException  ex)
            {
                Logger.Error(ex);
                throw;
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error(ex);
                throw;
            }
            catch(Exception ex)
            {
                Logger.Error(ex);
                throw new Exception(Text.InstrumentBusyInstruction, ex);
            }
        }
  }
}
