using System;
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Sensitivity.InternalUser
{
	public class InternalUserSensitivityAdjustment : UserSensitivityAdjustmentBase, IIntUserSensitivityAdjustment, ISharedExtension
	{
		private readonly ISicsClient _sicsClient;

		public InternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
		{
			_sicsClient = sicsClient;
		}

		public override async Task Execute(CancellationToken cancellationToken)
		{
			try
			{
				// Any exception other than CommandFailedException propagates and leaves Result at
				// Cancelled.
				Result = ExecutorResult.Cancelled;
				State  = SensitivityAdjustmentState.Ready;

				ISicsCommand op = new StatusCommand(_sicsClient, "C3")
				{
					TimeoutMs = 100000
				};

				await op.ExecuteAsync(cancellationToken);

				Result = ExecutorResult.Ok;
			}
			catch (CommandFailedException cfx)
			{
				if (cfx.Response.Data[0] == "I")
				{
					TypeOfError = EErrorType.REPISafetySwitch;
					Result      = ExecutorResult.Error;
				}
				else
				{
					// On this path Result also stays at Cancelled, because it is not set before
					// the throw.
					throw new ArgumentOutOfRangeException();
				}
			}
		}

		public override bool HasResult => false;

		public override bool ShowMeasurements => false;
	}
}
