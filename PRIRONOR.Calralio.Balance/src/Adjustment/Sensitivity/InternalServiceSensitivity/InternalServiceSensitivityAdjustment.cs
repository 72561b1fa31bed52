/*
 * Drives the internal-weight service sensitivity adjustment over a SICS client and translates the
 * balance's replies into adjustment state and result. Execute resets the result, error type and
 * result text, then sends a list-read command with a 100-second timeout. If the command completes,
 * the run is marked passed; failures reported by the command are mapped to an error type and
 * result. While the command runs, each response item list is passed to OnNewResponse, which moves
 * State as the balance reports its weight-handling steps.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity
{
	public class InternalServiceSensitivityAdjustment : ServiceSensitivityAdjustmentBase, IIntServiceSensitivityAdjustment
	{
		private readonly ISicsClient _sicsClient;

		public InternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
			: base(balance, balanceModeManager)
		{
			if (sicsClient == null)
			{
				throw new ArgumentNullException("sicsClient");
			}
			_sicsClient = sicsClient;
		}

		public override async Task Execute(CancellationToken cancellationToken)
		{
			Result = ExecutorResult.InProgress;
			ResultString = String.Empty;
			TypeOfError = EErrorType.None;
			try
			{
				SicsCommand listReadCommand = new ListReadCommand(this._sicsClient, new ListReadCommand.ProcessNewItemDelegate(this.OnNewResponse), "XP0602", null);
				listReadCommand.TimeoutMs = 100000;
				await listReadCommand.ExecuteAsync(cancellationToken, true, false);
				Result = ExecutorResult.Passed;
			}
			catch (CommandFailedException ex)
			{
				switch (ex.Message)
				{
					case "0":
						TypeOfError = EErrorType.TimeOut;
						Result = ExecutorResult.TimeOut;
						break;
					case "1":
						TypeOfError = EErrorType.Cancel;
						Result = ExecutorResult.Cancelled;
						break;
					case "2":
						TypeOfError = EErrorType.BuiltinWeightNotSupported;
						Result = ExecutorResult.Failed;
						break;
					case "3":
						TypeOfError = EErrorType.AdjustmentNotAvailable;
						Result = ExecutorResult.Failed;
						break;
					case "4":
						TypeOfError = EErrorType.CalibrationAdjustmentLoadError;
						Result = ExecutorResult.Failed;
						break;
					case "5":
						TypeOfError = EErrorType.Busy;
						Result = ExecutorResult.Failed;
						break;
					default:
						if (ex.Message.StartsWith("Command failed with status I"))
						{
							TypeOfError = EErrorType.Failed;
							Result = ExecutorResult.Failed;
						}
						else
						{
							throw new ArgumentOutOfRangeException();
						}
						break;
				}
			}
		}

		protected override void OnNewResponse(IReadOnlyList<string> data)
		{
			// unsolicited responses may have only one item - command name
			if (data.Count == 1)
			{
				return;
			}
			// Otherwise exactly three items are expected, and only a first item of B is
			// understood. Its second item selects the state, with 2 and 4 both meaning unloading;
			// any other second item leaves State unchanged.
			if (data.Count != 3)
			{
				throw new ResponseParsingException();
			}
			switch (data[0])
			{
				case "B":
					switch (data[1])
					{
						case "0":
							State = SensitivityAdjustmentState.AdjustmentProceeding;
							break;
						case "1":
							State = SensitivityAdjustmentState.PushInternalWeight;
							break;
						case "2":
							State = SensitivityAdjustmentState.UnloadingInternalWeight;
							break;
						case "3":
							State = SensitivityAdjustmentState.LoadingInternalWeight;
							break;
						case "4":
							State = SensitivityAdjustmentState.UnloadingInternalWeight;
							break;
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
