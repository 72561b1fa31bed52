/*
 * Before the sensitivity adjustment runs, EnsureModeAsync asks the balance whether it is an
 * approved model and puts it in Field mode if so, otherwise in Safe mode. In both branches the
 * callback given to the mode manager sets the adjustment's State to Ok when the manager reports
 * Ok, and to Failed for any other manager state.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LA.Adjustment.ExternalUserSensitivity {
    public class ExternalUserSensitivityAdjustment : Calralio.Balance.MarcoPolo.Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustment {
        public ExternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(sicsClient, balance, balanceModeManager) {
        }

        public override async Task EnsureModeAsync(CancellationToken cancellationToken) {
            // We need different modes for Isocal & LA mfc adjustment
            var isApprovedModel = await Balance.IsApprovedModel(cancellationToken);
            if (isApprovedModel) {
                // Isocal
                await BalanceModeManager.EnsureModeAsync(BalanceMode.Field, state => State = state == BalanceModeManagerState.Ok ? SensitivityAdjustmentState.Ok : SensitivityAdjustmentState.Failed, cancellationToken);
            }
            else {

                // Non-approved models get Safe mode, with the same mapping from manager state to
                // adjustment state as the Field branch.
                await BalanceModeManager.EnsureModeAsync(BalanceMode.Safe, state => State = state == BalanceModeManagerState.Ok ? SensitivityAdjustmentState.Ok : SensitivityAdjustmentState.Failed, cancellationToken);
            }
        }

    }

}
