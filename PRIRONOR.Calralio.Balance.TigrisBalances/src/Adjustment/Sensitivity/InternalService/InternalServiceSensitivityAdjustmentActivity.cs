/*
 * Runs a sensitivity adjustment with the balance's built-in weights. OnInitializeAsync refuses to
 * start unless the core is ReadyToUse. RunAsync switches to service mode, reads how many built-in
 * weights the balance has into NumberOfInternalWeights, and only then starts the base run. The
 * view model can therefore use the count while the adjustment runs. Both steps are virtual so
 * subclasses can replace them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.InternalService
{
	public class InternalServiceSensitivityAdjustmentActivity : SensitivityAdjustmentActivityBase
	{
		private readonly IBuiltInWeights _builtInWeights;
		private readonly ICore _core;

		public override string Name
		{
			get { return Properties.Text.InternalServiceSensitivityAdjustmentTitle; }
		}

		/// <summary>
		/// Stays 0 until RunAsync has queried the built-in weights.
		/// </summary>
		public int NumberOfInternalWeights { get; private set; }

		public InternalServiceSensitivityAdjustmentActivity(IBalance balance, IBalanceModeManager balanceModeManager, InternalServiceSensitivityAdjustment serviceSensitivityAdjustment,
			IRecordService recordService, IBuiltInWeights builtInWeights, ICore core)
			: base(balance, serviceSensitivityAdjustment, balanceModeManager, recordService)
		{
			if (builtInWeights == null) throw new ArgumentNullException("builtInWeights");
			if (core == null) throw new ArgumentNullException("core");

			_builtInWeights = builtInWeights;
			_core = core;
		}

		protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
		{
			// The check comes before base initialization, so nothing is initialized without a
			// ready core.
			if (_core.CoreState != CoreState.ReadyToUse)
			{
				throw new ConnectionRequiredException();
			}

			await base.OnInitializeAsync(cancellationToken);
		}

		protected override async Task RunAsync(CancellationToken cancellationToken)
		{
			this.State = SensitivityAdjustmentState.PreparingServiceMode;
			try
			{
				await SwitchBalanceMode(cancellationToken);
			}
			catch (Exception ex)
			{
				// State returns to WaitingForUser, and cancellation is not recorded as
				// ModeSwitchFailed. The rethrow skips both the weight count and the base run.
				this.State = SensitivityAdjustmentState.WaitingForUser;
				if(!(ex is OperationCanceledException))
				{
					this.ErrorState = ErrorState.ModeSwitchFailed;
				}
				throw;
			}

			// Exceptions from this step are not caught here, so they propagate without setting
			// ErrorState.
			await GetNumberOfBuiltInWeights(cancellationToken);

			await base.RunAsync(cancellationToken);
		}

		protected virtual async Task SwitchBalanceMode(CancellationToken cancellationToken)
		{
			// Any mode-manager state other than ReadyToUse is shown as SwitchingToServiceMode.
			await ((IBalanceModeManager)BalanceModeManager).EnsureModeAsync(_core, BalanceMode.Service, (state) => State = (state == BalanceModeManagerState.ReadyToUse) ? SensitivityAdjustmentState.SwitchedToServiceMode : SensitivityAdjustmentState.SwitchingToServiceMode, cancellationToken);
		}

		protected virtual async Task GetNumberOfBuiltInWeights(CancellationToken cancellationToken)
		{
			int numberOfWeights = await _builtInWeights.GetNumberOfWeights(cancellationToken);

			NumberOfInternalWeights = numberOfWeights;
		}
	}
}
