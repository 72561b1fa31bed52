/*
 * Runs the external-weight user sensitivity adjustment on top of its base activity and adds
 * handling for approved models. On activation it asks the balance whether it is an approved model
 * and, if so, moves to the LftDevice state. It then reads the adjustment weight into Settings as
 * the new reference weight. In the LftDevice state no unsaved data is reported, and Finish ends
 * the activity as cancelled. RunAsync makes sure the balance is in the required mode before
 * handing over to the base run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

using ILogger = PRIRONOR.Calralio.Logging.ILogger;
using Logger = PRIRONOR.Calralio.Logging.Logger;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity
{
	public class ExternalUserSensitivityAdjustmentActivity : ExternalSensitivityAdjustmentActivityBase
	{
		private static readonly ILogger Logger = new Logger();

		public override string Name
		{
			get
			{
				return Text.ExternalUserSensitivityAdjustmentTitle;
			}
		}

		public override bool HasUnsavedData
		{
			get
			{
				// In the LftDevice state the activity ends as cancelled, so unsaved data from the
				// base is not reported then.
				return base.HasUnsavedData && State != SensitivityAdjustmentState.LftDevice;
			}
		}

		public ExternalUserSensitivityAdjustmentActivity(
			IBalance balance,
			IExtUserSensitivityAdjustment adjustment,
			IBalanceModeManager balanceModeManager,
			ITestSpecificationProvider testSpecificationProvider,
			IRecordService recordService,
			ICore core)
			: base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
		{
		}

		protected override async Task RunAsync(CancellationToken cancellationToken)
		{
			State = SensitivityAdjustmentState.SettingsConfirmed;
			try
			{
				await Adjustment.EnsureModeAsync(cancellationToken);
			}
			catch (ConnectorException ex)
			{
				Logger.Debug(ex);
				// A connector failure while the state reads SwitchingMode sends the activity back
				// to awaiting settings confirmation and marks the instrument busy. The exception
				// is rethrown either way.
				if (State == SensitivityAdjustmentState.SwitchingMode)
				{
					State = SensitivityAdjustmentState.AwaitingSettingsConfirmation;
					ErrorState = ErrorState.InstrumentBusy;
				}
				throw;
			}
			catch (Exception ex)
			{
				Logger.Debug(ex);
				// Any other failure returns the activity to Activated. A cancellation is rethrown
				// without setting an error state.
				State = SensitivityAdjustmentState.Activated;
				if (!(ex is OperationCanceledException))
				{
					ErrorState = ErrorState.InstrumentBusy;
				}
				throw;
			}
			await base.RunAsync(cancellationToken);
		}

		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			await base.OnActivateAsync(cancellationToken);
			try
			{
				// Approval is checked only after the base activation. Connector failures become
				// ConnectionRequiredException, and anything else is wrapped with the
				// instrument-busy instruction text.
				if (await Balance.IsApprovedModel(cancellationToken))
				{
					State = SensitivityAdjustmentState.LftDevice;
				}
			}
			catch (ConnectorException)
			{
				throw new ConnectionRequiredException();
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(Properties.Text.InstrumentBusyInstruction, ex);
			}
			try
			{
				// This runs even for an approved model, so an activity in the LftDevice state
				// still gets a reference weight. Failures are translated as in the block above.
				Settings.SetNewReferenceWeight(await ((IExtUserSensitivityAdjustment)Adjustment).GetAdjustmentWeightAsync(cancellationToken));
			}
			catch (ConnectorException)
			{
				throw new ConnectionRequiredException();
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(Properties.Text.InstrumentBusyInstruction, ex);
			}
		}

		public override void Finish()
		{
			// RaiseCompleted runs before the state changes to ReadyToFinish and the result is set
			// to Cancelled. base.Finish then runs in every case.
			if (State == SensitivityAdjustmentState.LftDevice)
			{
				RaiseCompleted();
				State = SensitivityAdjustmentState.ReadyToFinish;
				Result = ExecutorResult.Cancelled;
			}
			base.Finish();
		}
	}
}
