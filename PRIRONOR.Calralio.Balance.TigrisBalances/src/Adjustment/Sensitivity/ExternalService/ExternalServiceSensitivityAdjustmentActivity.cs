/*
 * Runs an external-weight sensitivity adjustment with the balance in service mode.
 * OnInitializeAsync first runs the base initialization and then stores the balance's definition
 * unit in Settings. RunAsync switches the balance to service mode and only then hands over to the
 * base run. While the switch is under way, the mode manager's progress is shown as
 * SwitchingToServiceMode, and as SwitchedToServiceMode once the manager reports ReadyToUse.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.ExternalService
{
	public class ExternalServiceSensitivityAdjustmentActivity : ExternalSensitivityAdjustmentActivityBase
	{
		public override string Name
		{
			get { return Properties.Text.ExternalServiceSensitivityAdjustment; }
		}

		public ExternalServiceSensitivityAdjustmentActivity(IBalance balance, ExternalServiceSensitivityAdjustment adjustment, IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core) :
			base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
		{
		}

		protected override async Task RunAsync(CancellationToken cancellationToken)
		{
			this.State = SensitivityAdjustmentState.PreparingServiceMode;
			try
			{
				await ((IBalanceModeManager)BalanceModeManager).EnsureModeAsync(_core, BalanceMode.Service, ((state) => { State = state == BalanceModeManagerState.ReadyToUse ? SensitivityAdjustmentState.SwitchedToServiceMode : SensitivityAdjustmentState.SwitchingToServiceMode; }), cancellationToken);
			}
			catch(Exception ex)
			{
				// State goes back to WaitingForUser. ModeSwitchFailed is set only for real
				// failures, not for cancellation. The rethrow means the base run never starts.
				this.State = SensitivityAdjustmentState.WaitingForUser;
				if(!(ex is OperationCanceledException))
				{
					this.ErrorState = ErrorState.ModeSwitchFailed;
				}
				throw;
			}

			await base.RunAsync(cancellationToken);
		}

		protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
		{
			await base.OnInitializeAsync(cancellationToken);

			try
			{
				Settings.SetDefinitionUnit(await Balance.GetDefinitionUnitAsync(cancellationToken));
			}
			catch
			{
				// The bare catch also takes cancellation, so any failure here leaves grams as the
				// unit instead of ending initialization.
				Settings.SetDefinitionUnit(Unit.Gram);	
			}
		}

		public override bool UsingConventional
		{
			get { return true; }
		}
	}
}
