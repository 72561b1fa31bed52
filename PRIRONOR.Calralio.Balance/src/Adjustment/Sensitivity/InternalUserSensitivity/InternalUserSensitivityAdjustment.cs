/*
 * Runs the internal-weight user sensitivity adjustment by sending one status command to the
 * balance through the SICS client and waiting up to ten minutes for it to finish.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity
{
	public class InternalUserSensitivityAdjustment : UserSensitivityAdjustmentBase, IIntUserSensitivityAdjustment
	{
		private readonly ISicsClient _sicsClient;

		public InternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
			: base(balance, balanceModeManager)
		{
			_sicsClient = sicsClient;
		}

		public override async Task Execute(CancellationToken cancellationToken)
		{
			try
			{
				Result = ExecutorResult.InProgress;
				State = SensitivityAdjustmentState.AdjustmentProceeding;
				SicsCommand statusCommand = new StatusCommand(this._sicsClient, "C3", null);
				statusCommand.TimeoutMs = 600000;
				await statusCommand.ExecuteAsync(cancellationToken, true, false);
				Result = ExecutorResult.Passed;
			}
			catch (CommandFailedException ex)
			{
				if (ex.Response.Data[0] == "I")
				{
					TypeOfError = EErrorType.Failed;
					Result = ExecutorResult.Failed;
				}
				else
				{
					throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// This adjustment reports no result and shows no measurements, whatever the base would
		/// report.
		/// </summary>
		public override bool HasResult
		{
			get
			{
				return false;
			}
		}

		public override bool ShowMeasurements
		{
			get
			{
				return false;
			}
		}
	}
}
