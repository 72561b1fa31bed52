/*
 * Extends the shared linearity adjustment activity so it also records whether the connected
 * balance is an approved model. The flag is read only after base activation finishes, so it keeps
 * its default false while base activation runs. The matching view model reads it later to choose
 * the failure wording.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Linearity
{
    public class LinearityAdjustmentActivity : PRIRONOR.Calralio.Balance.Adjustment.Linearity.LinearityAdjustmentActivity
    {        
        public IBalance _balance;
        /// <summary>
        /// Set only in OnActivatedAsync and stays false until that method completes.
        /// </summary>
        public bool IsApproved = false;

        public LinearityAdjustmentActivity(ILinearityAdjustment adjustment, ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights, ICore core, IBalanceModeManager balanceModeManager, IRecordService recordService, IBalance balance, IEventNotifier eventNotifier) : base(adjustment, testSpecificationProvider, builtInWeights, core, balanceModeManager, recordService, balance, eventNotifier)
        {            
            _balance = balance;                        
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
            IsApproved = await _balance.IsApprovedModel(cancellationToken);
        }             
    }
}
