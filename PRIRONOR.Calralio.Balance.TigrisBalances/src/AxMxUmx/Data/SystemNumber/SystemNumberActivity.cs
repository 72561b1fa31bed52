/*
 * Specializes the shared system number activity for this balance family, forwarding every
 * dependency to the base and replacing only the initialization step.
 */
using System.Threading;
using PRIRONOR.Calralio;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.TigrisBalances.Data.SystemNumber;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Data.SystemNumber
{
    public class SystemNumberActivity : Calralio.Balance.TigrisBalances.Data.SystemNumber.SystemNumberActivity
    {
        public SystemNumberActivity(IModularBalance modularBalance, IRecordService recordService, ISicsClient sicsClient, IBalanceModeManager balanceModeManager, 
            ICore core, IEventNotifier eventNotifier)
            : base(modularBalance, recordService, sicsClient, balanceModeManager, core, eventNotifier)
        {
            
        }

        /// <summary>
        /// Completes at once without calling the base, so whatever the base initialization does is
        /// skipped for this family.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }

    }
}
