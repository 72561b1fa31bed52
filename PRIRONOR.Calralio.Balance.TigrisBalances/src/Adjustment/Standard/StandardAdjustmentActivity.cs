/*
 * Standard adjustment activity whose only change is how it enters service mode. SwitchBalanceMode
 * asks the mode manager for Service mode through Core and reports progress as
 * StandardAdjustmentState values, not sensitivity states.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Standard
{
	public class StandardAdjustmentActivity : Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivity
	{
		public StandardAdjustmentActivity(IBalance balance, IBalanceModeManager balanceModeManager, IStandardAdjustment adjustment, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, IBuiltInWeights builtInWeights, ICore core) :
			base(balance, balanceModeManager, adjustment, testSpecificationProvider, recordService, builtInWeights, core)
		{
		}

		protected override async Task SwitchBalanceMode(CancellationToken cancellationToken)
		{
			// ReadyToUse maps to SwitchedToServiceMode; every other manager state maps to
			// SwitchingToServiceMode.
			await ((IBalanceModeManager)BalanceModeManager).EnsureModeAsync(Core, BalanceMode.Service, (state) => State = (state == BalanceModeManagerState.ReadyToUse) ? StandardAdjustmentState.SwitchedToServiceMode : StandardAdjustmentState.SwitchingToServiceMode, cancellationToken);
		}
	}
}
