/*
 * Extends the shared internal service sensitivity activity with an IsApproved flag taken from the
 * balance. The flag is fetched before base activation, so it is set by the time base activation
 * runs. The view model reads it to choose between the two failure messages.
 */
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity;
using PRIRONOR.Calralio.Record;
using System.Threading;


namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalServiceSensitivity
{
    public class InternalServiceSensitivityAdjustmentActivity : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivity
    {
        /// <summary>
        /// Stays false until the first await in OnActivatedAsync completes.
        /// </summary>
        public bool IsApproved = false;

        public InternalServiceSensitivityAdjustmentActivity(IBalance balance, IBalanceModeManager balanceModeManager, IIntServiceSensitivityAdjustment serviceSensitivityAdjustment, IRecordService recordService, IBuiltInWeights builtInWeights, ICore core) : base(balance, balanceModeManager, serviceSensitivityAdjustment, recordService, builtInWeights, core)
        {
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {                        
            IsApproved = await _balance.IsApprovedModel(cancellationToken);
            await base.OnActivatedAsync(cancellationToken);
        }
    }
}
