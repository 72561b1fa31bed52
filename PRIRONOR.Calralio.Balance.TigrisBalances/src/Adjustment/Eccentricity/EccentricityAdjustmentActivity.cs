/*
 * Prepares a Tigris balance for the eccentricity adjustment by switching it into
 * process-connection mode, mirroring the mode manager's progress into the activity state, and on
 * connector failures reconnecting and retrying until the switch succeeds.
 */
#region

using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Eccentricity
{
	public class EccentricityAdjustmentActivity : EccentricityAdjustmentBaseActivity
	{
		public EccentricityAdjustmentActivity(
			IRecordService recordService,
			IBalance balance,
			IBalanceModeManager balanceModeManager,
			IWeightProvider weightProvider,
			ITestSpecificationProvider testSpecificationProvider,
			ICore core,
			IEventNotifier eventNotifier) : base(recordService, balance, balanceModeManager, weightProvider,
			testSpecificationProvider, core, eventNotifier)
		{
		}

		public override async Task EnsureModeAsync(CancellationToken cancellationToken)
		{
			while (true)
			{
				try
				{
					// A Switching report shows ModeSwitching; any other reported state shows
					// ReadyToWeigh.
					await BalanceModeManager.EnsureModeAsync(
						BalanceMode.ProcessConnection,
						state => { State = state == BalanceModeManagerState.Switching ? EccentricityState.ModeSwitching : EccentricityState.ReadyToWeigh; },
						cancellationToken);
					break;
				}
				catch (ConnectorException)
				{
					if (Core.CoreState == CoreState.NoConnection) await Core.DisconnectAsync(cancellationToken);
					// The reconnect ignores the caller's token so it cannot be cut short, and then
					// the loop retries the mode switch.
					await Core.ReconnectAsync(CancellationToken.None);
				}
			}
		}
	}
}
