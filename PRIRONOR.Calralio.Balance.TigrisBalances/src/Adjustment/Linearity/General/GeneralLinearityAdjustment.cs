using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.Weighing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Linearity.General
{
	/// <summary>
	/// Linearity adjustment class.
	/// </summary>
	public class GeneralLinearityAdjustment : LinearityBaseAdjustment
	{
		#region Private fields

		private static readonly ILogger Logger = new Logger();
		private LinearityMethod _linearityMethod;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralLinearityAdjustment"/> class.
		/// </summary>
		/// <param name="sicsClient">The SICS client.</param>
		/// <param name="balance">The balance.</param>
		public GeneralLinearityAdjustment(ISicsClient sicsClient, IBalance balance)
			: base(sicsClient, balance)
		{
		}


		#endregion

		#region Public Methods

		/// <summary>
		/// The XP command for issuing the linearity calibration and starting the analysis, and then receiving linearity result.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A <see cref="Task" /> that represents the asynchronous execution.</returns>
		/// <exception cref="ConnectorException">SICS Connection error.</exception>
		/// <exception cref="TimeoutException">
		/// SICS Timeout.
		/// Another error occurred. On Catch exception BalanceLinearityAdjustment ExecutorResult = ERROR.
		/// </exception>
		public override async Task Execute(LinearityMethod linearityMethod, CancellationToken cancellationToken)
		{
			// Cleared before zeroing so a weight left over from an earlier run is never shown
			// while this run starts.
			TestWeight = Weight.Zero;
			// Stays Incomplete_No_logout if a connector error escapes the zero step, because that
			// catch rethrows without changing it.
			ExecutorResult = ExecutorResult.Incomplete_No_logout;
			#region Execute XS0604 Zero
			State = LinearityState.SetZero;
			try
			{
				await Balance.SetBalanceToZeroAsync(cancellationToken);
			}
			catch (ConnectorException ex)
			{
				Logger.Error(ex);
				throw; //ExecutorResult remain unchanged
			}
			catch (TimeoutException ex)
			{
				Logger.Error(ex);
				ExecutorResult = ExecutorResult.Failed_timeout;
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				ExecutorResult = ExecutorResult.Failed_internal_error;
				throw;
			}

			// Set only after zeroing succeeds, and before XP0605 starts, because OnNewResponse
			// picks its parser from this field for every reply.
			_linearityMethod = linearityMethod;
			#endregion

			#region Execute XP0605
			try
			{
				State = LinearityState.LinearityAnalysis;
				var cmd = new ListReadCommand(SicsClient, OnNewResponse, "XP0605", null)
				{
					TimeoutMs = 600000 * 1 // ± 10 minutes
				};
				// Replies stream into OnNewResponse while this awaits, so State and TestWeight
				// change during the call.
				await cmd.ExecuteAsync(cancellationToken, throwIfSicsError: true, useExecQueue: false);
				// Reached only when the command ends without a SICS error.
				ExecutorResult = ExecutorResult.Done_passed;
			}
			catch (ArgumentException ex)
			{
				Logger.Error(ex);
				ExecutorResult = ExecutorResult.Done_failed;
			}
			catch (CommandFailedException ex)
			{
				Logger.Error(ex);
				// Only the exact two-field replies "E 0" and "E 1" are mapped and swallowed; any
				// other failed reply is rethrown as Done_failed.
				if (ex.Response.Data.Count == 2 && ex.Response.Data[0] == "E" && ex.Response.Data[1] == "0") //Balance is busy
					ExecutorResult = ExecutorResult.Failed_timeout;
				else if (ex.Response.Data.Count == 2 && ex.Response.Data[0] == "E" && ex.Response.Data[1] == "1") //SICS warning
					ExecutorResult = ExecutorResult.Failed_internal_error;
				else
				{
					ExecutorResult = ExecutorResult.Done_failed;
					throw;
				}
			}
			#endregion
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Called when [new response].
		/// </summary>
		/// <param name="data">The data.</param>
		protected override void OnNewResponse(IReadOnlyList<string> data)
		{
			// Every method except ThreePointInternal uses the default parser, including FourPoint
			// and DeltaTDefault.
			switch (_linearityMethod)
			{
				case LinearityMethod.ThreePointInternal:
					OnNewResponse_ThreePointInternal(data);
					break;
				default:
					OnNewResponse_Default(data);
					break;
			}
		}

		private void OnNewResponse_Default(IReadOnlyList<string> data)
		{
			// A single-field reply carries no state and is skipped, neither changing State nor
			// failing.
			if (data.Count == 1)
			{
				return;
			}

			// Any count other than 1 or 3 aborts the command through the parser exception.
			if (data.Count != 3)
			{
				throw new ResponseParsingException();
			}

			//Example: /XP0605/ {0:CeroTaraStart | 1:ZeroStart | 2:CeroTaraEnd | 3:CalTestStart | 4:CalTest2Start | 5:TestStart | 6:Test2Start | 7:TestEnd | 8:ZeroEnd | 9:Test3Start | 10:Test3End }  std(TestWeight)
			switch (data[1])//STATE
			{
				case "0":
					State = LinearityState.CeroTaraStart;
					break;
				case "1":
					State = LinearityState.ZeroStart;
					break;
				case "2":
					State = LinearityState.CeroTaraStart;
					break;
				case "3":
					State = LinearityState.CalTestStart;
					TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture); //TEST WEIGHT.
					break;
				case "4":
					State = LinearityState.CalTest2Start;
					// The reported weight is divided by the step's index, e.g. "200 g" at state 4
					// shows 100 g.
					TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture) / 2; //TEST WEIGHT
					break;
				case "5":
					// States 5 and 6 split on method, so DeltaTDefault shows the plain test step
					// and other methods show the internal point step.
					State = _linearityMethod == LinearityMethod.DeltaTDefault ? LinearityState.TestStart : LinearityState.TestStartIntPoint;
					TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture) / 3; //TEST WEIGHT
					break;
				case "6":
					State = _linearityMethod == LinearityMethod.DeltaTDefault ? LinearityState.Test2Start : LinearityState.Test2StartIntPoint;
					TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture) / 4; //TEST WEIGHT
					break;
				case "7":
					State = LinearityState.TestStart;
					TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture); //TEST WEIGHT
					break;
				case "8":
					State = LinearityState.ZeroEnd;
					TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture); //TEST WEIGHT
					break;
				case "9":
					State = LinearityState.Test3Start;
					TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture); //TEST WEIGHT
					break;
				case "10":
					State = LinearityState.Test2Start;
					TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture); //TEST WEIGHT
					break;
				default:
					// Unknown state codes clear the display state instead of failing.
					State = LinearityState.None;
					break;
			}
		}

		private void OnNewResponse_ThreePointInternal(IReadOnlyList<string> data)
		{
			if (data.Count == 1)
			{
				return;
			}

			if (data.Count != 3)
			{
				throw new ResponseParsingException();
			}

			//Example: /XP0605/ {0:Delta T Start | 1:Delta T End} time
			string dataState = data[1];
			// Only code "0" is mapped here; every other code, including "1", sets None.
			switch (dataState)
			{
				case "0":
					State = LinearityState.CeroTaraStart;
					break;
				default:
					State = LinearityState.None;
					break;
			}
		}

		#endregion
	}
}
