/*
 * Serial number inspection step for the droplet balance. Its mode switch puts the balance into
 * service mode and maps the mode manager's reported state into State: ServiceMode becomes
 * InServiceMode, and any other state becomes InUserMode.
 */
#region Using Directives

using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.Inspection
{
    public class SerialNumberActivity : SerialNumberBaseActivity
    {
        #region Protected Methods

        protected override async Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            await BalanceModeManager.EnsureModeAsync(BalanceMode.Service,
                state => State = state == BalanceModeManagerState.ServiceMode
                    ? SerialNumberState.InServiceMode
                    : SerialNumberState.InUserMode, cancellationToken);
        }

        #endregion

        public SerialNumberActivity(ICore core, IBalance balance, IBalanceModeManager modeManager, IRecordService recordService)
            : base(core, balance, modeManager, recordService)
        {
        }
    }
}
