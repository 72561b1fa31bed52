/*
 * Guards the configuration load-data activity: activation throws ConnectionRequiredException
 * unless the core reports a connected state, and only then runs the base activation. The check
 * comes first, so the base start-up work never runs against a core that is not connected.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Workflow.Configuration;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.DeviceConfiguration;
using PRIRONOR.Calralio.Balance.OemBalances.TypeData;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMF.Configuration
{
    public class LoadDataActivity : Calralio.Balance.Workflow.Configuration.LoadDataActivity
    {
        #region CTOR
        public LoadDataActivity(LoadDataExecutable executable, ICore core) : base(executable, core)
        {
        }
        #endregion

        #region PROTECTED METHODS

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Any state other than Connected fails, not only a disconnected one.
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();
            await base.OnActivateAsync(cancellationToken);

        }
        #endregion
    }
}
