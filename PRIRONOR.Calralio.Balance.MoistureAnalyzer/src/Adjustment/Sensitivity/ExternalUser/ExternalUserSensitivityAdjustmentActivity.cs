/*
 * Before the activity runs, reads the reference weight from the adjustment and stores it in the
 * activity's Settings. A lost connection surfaces as ConnectionRequiredException. Any other
 * exception, including an InvalidCastException if Adjustment does not implement
 * IExtUserSensitivityAdjustment, is rethrown as a general Exception that carries the
 * instrument-busy text and keeps the cause as its inner exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Sensitivity.ExternalUser
{
	public class ExternalUserSensitivityAdjustmentActivity : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivity
	{
		public ExternalUserSensitivityAdjustmentActivity(IBalance balance, IExtUserSensitivityAdjustment adjustment,
			IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider,
			IRecordService recordService, ICore core) : base(balance, adjustment, balanceModeManager, testSpecificationProvider,
			recordService, core)
		{
		}

		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			try
			{
				ExternalSensitivityAdjustmentSettings targetSettings = Settings;

				// This call can pass null on a failed read, because GetAdjustmentWeightAsync
				// swallows its own errors other than a lost connection.
				targetSettings.SetNewReferenceWeight(await ((IExtUserSensitivityAdjustment)Adjustment).GetAdjustmentWeightAsync(cancellationToken));
			}
			catch (ConnectorException)
			{
				// The ConnectorException is not kept as an inner exception here, so callers only
				// learn that a connection is required.
				throw new ConnectionRequiredException();
			}
			catch (Exception ex)
			{
				throw new Exception(PRIRONOR.Calralio.Balance.Properties.Text.InstrumentBusyInstruction, ex);
			}
		}
	}
}
