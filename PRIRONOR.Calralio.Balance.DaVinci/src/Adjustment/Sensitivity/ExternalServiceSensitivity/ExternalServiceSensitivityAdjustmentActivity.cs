/*
 * Extends the shared external service sensitivity activity to record whether the balance is an
 * approved model. Unlike the linearity activity, the flag is read before base activation runs, so
 * it is already set while that code executes. The view model uses it to pick the failure text.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.ExternalServiceSensitivity
{
    public class ExternalServiceSensitivityAdjustmentActivity : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity.ExternalServiceSensitivityAdjustmentActivity
    {
        /// <summary>
        /// Defaults to false and is written on each activation.
        /// </summary>
        public bool IsApproved = false;

        public ExternalServiceSensitivityAdjustmentActivity(IBalance balance, IExtServiceSensitivityAdjustment adjustment, IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core) : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {            
            IsApproved = await _balance.IsApprovedModel(cancellationToken);
            await base.OnActivatedAsync(cancellationToken);
        }               
    }    
}
