/*
 * Temperature inspection activity for this balance family. It runs Update before the shared base
 * activation and turns any failure into a user-facing exception, so a failed update stops
 * activation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection.Temperature;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Inspection.Temperature
{
    public class TemperatureActivity : TemperatureBaseActivity
    {
        public TemperatureActivity(IBalance balance, IEventNotifier eventNotifier)
            : base(balance, eventNotifier)
        {
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Connector faults become ConnectionRequiredException and the original is dropped. Any
            // other fault is wrapped, with the busy-instrument instruction text as its message.
            try
            {
                await Update();
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception e)
            {
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }
            await base.OnActivateAsync(cancellationToken);
        }
    }
}
