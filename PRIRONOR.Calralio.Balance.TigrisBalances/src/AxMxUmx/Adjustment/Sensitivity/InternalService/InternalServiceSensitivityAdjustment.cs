/*
 * Specializes the shared internal-service sensitivity adjustment for this balance family. It sets
 * the state to execution proceeding, then hands the whole run to the base class. Construction
 * passes its three dependencies through unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalService
{
    public class InternalServiceSensitivityAdjustment : Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.InternalService.InternalServiceSensitivityAdjustment
    {
        public InternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(sicsClient, balance, balanceModeManager)
        {
        }

        public override async Task Execute(CancellationToken cancellationToken)
        {
            // Set before the base run is awaited, so observers already see execution in progress
            // while the base class works.
            State = SensitivityAdjustmentState.AdjustmentExecutionProceeding;
            await base.Execute(cancellationToken);
        }
    }
}
