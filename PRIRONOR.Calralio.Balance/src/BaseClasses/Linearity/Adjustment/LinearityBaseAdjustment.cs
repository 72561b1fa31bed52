/*
 * Runs a linearity adjustment on a balance. Execute checks the method, puts the balance in service
 * mode, zeroes it, then sends a list-read command whose streamed responses reach OnNewResponse.
 * That callback maps each response to a LinearityState and sometimes derives TestWeight, so
 * observers follow progress through State notifications. ExecutorResult and TestWeight are reset
 * at each start and written on both paths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;


namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment
{
	public class LinearityBaseAdjustment : ObservableObject, ILinearityAdjustment
	{
		private readonly ISicsClient _sicsClient;
		private readonly IBalance _balance;
		/// <summary>
		/// Backing field that OnNewResponse reads directly to tell apart response patterns that
		/// repeat at different stages.
		/// </summary>
		private LinearityState _state;

		protected ISicsClient SicsClient
		{
			get { return _sicsClient; }
		}

		protected IBalance Balance
		{
			get { return _balance; }
		}

		/// <summary>
		/// Raises a change notification on every assignment, even when the value is unchanged.
		/// </summary>
		public LinearityState State
		{
			get { return _state; }
			set
			{
				_state = value;
				RaisePropertyChanged();
			}
		}

		public ExecutorResult ExecutorResult { get; set; }

		public Weighing.Weight TestWeight { get; set; } = Weighing.Weight.Zero;

		public LinearityBaseAdjustment(ISicsClient sicsClient, IBalance balance)
		{
			if (sicsClient == null)
			{
				throw new ArgumentNullException(@"sicsClient");
			}

			if (balance == null)
			{
				throw new ArgumentNullException(@"balance");
			}

			_sicsClient = sicsClient;
			_balance = balance;
		}

		/// <summary>
		/// An unsupported method throws before any balance call, leaving ExecutorResult Undefined.
		/// </summary>
		public virtual async Task Execute(LinearityMethod linearityMethod, CancellationToken cancellationToken)
		{
			// Reset first so values from an earlier run never carry over.
			TestWeight = Weighing.Weight.Zero;
			ExecutorResult = ExecutorResult.Undefined;

			int mode;
			// Maps the method to the numeric argument sent with the command; for example,
			// ThreePointInternal sends 1.
			switch (linearityMethod)
			{
				case LinearityMethod.ThreePointExternal:
					mode = 2;
					break;
				case LinearityMethod.ThreePointInternal:
					mode = 1;
					break;
				case LinearityMethod.FivePointExternal:
					mode = 4;
					break;
				default:
					throw new ArgumentOutOfRangeException(@"linearityMethod", linearityMethod, null);
			}

			try
			{
				BalanceMode balanceMode = await _balance.GetBalanceModeAsync(cancellationToken).ConfigureAwait(false);
				// The mode switch is skipped when the balance is already in service mode, so State
				// goes straight to Zeroing.
				if (balanceMode != BalanceMode.Service)
				{
					State = LinearityState.SwitchingMode;
					await _balance.SetBalanceModeAsync(BalanceMode.Service, cancellationToken, true).ConfigureAwait(false);
				}

				State = LinearityState.Zeroing;
				await _balance.SetBalanceToZeroAsync(cancellationToken).ConfigureAwait(false);
			}
			catch (Connector.ConnectorException)
			{
				throw;
			}
			catch (TimeoutException)
			{
				ExecutorResult = ExecutorResult.InterfaceError;
				throw;
			}
			catch (Exception)
			{
				ExecutorResult = ExecutorResult.InternalSoftwareError;
				throw;
			}

			try
			{
				State = LinearityState.StartingAdjustment;
				// Progress arrives through OnNewResponse while the command runs, with up to 200000
				// ms allowed before it times out.
				await (new ListReadCommand(SicsClient, OnNewResponse, "XP0622", null)
				{
					TimeoutMs = 200000
				}.AddArgument(mode).ExecuteAsync(cancellationToken).ConfigureAwait(false));
				ExecutorResult = ExecutorResult.Ok;
			}
			catch (CommandFailedException ex)
			{
				// A two-field E,0 or E,1 failure response sets a result and returns normally
				// without rethrowing. Any other failure is rethrown as ProcessingError.
				if (ex.Response.Data.Count == 2 && ex.Response.Data[0] == "E" && ex.Response.Data[1] == "0")
				{
					ExecutorResult = ExecutorResult.InterfaceError;
				}

				else if (ex.Response.Data.Count == 2 && ex.Response.Data[0] == "E" && ex.Response.Data[1] == "1")
				{
					ExecutorResult = ExecutorResult.InternalSoftwareError;
				}

				else
				{
					ExecutorResult = ExecutorResult.ProcessingError;
					throw;
				}
			}
		}

		/// <summary>
		/// A single-field response is ignored, and any count other than one or six throws. Field 2
		/// set to C is ignored, R marks the step correct and any other value marks it incorrect.
		/// Field 4 selects the state.
		/// </summary>
		protected virtual void OnNewResponse(IReadOnlyList<string> data)
		{
			if (data.Count == 1)
			{
				return;
			}

			if (data.Count != 6)
			{
				throw new ResponseParsingException();
			}

			if (data[2] == @"C")
			{
				return;
			}

			bool correct = data[2] == @"R";

			switch (data[4])
			{
				case @"1+0":
					State = correct ? LinearityState.PushedPanCorrect : LinearityState.PushedPanIncorrect;
					break;
				case @"1+2":
					// This pattern occurs at two points in a run, so the current state decides
					// whether it means the first measurement or PushPan.
					if (_state == LinearityState.MeasurementOne ||
						_state == LinearityState.PutWeightTwo ||
						_state == LinearityState.MeasurementTwo)
					{
						State = correct ? LinearityState.MeasuredOneCorrect : LinearityState.MeasuredOneIncorrect;
					}

					else
					{
						State = LinearityState.PushPan;
					}

					if (correct)
					{
						// Field 5, parsed with the invariant culture, is halved; a parsed 100 g
						// becomes 50 g.
						TestWeight = Weighing.Weight.FromString(data[5], CultureInfo.InvariantCulture) / 2;
					}

					break;
				case @"0+2":
					State = correct ? LinearityState.PutWeightTwoCorrect : LinearityState.PutWeightTwoIncorrect;
					break;
				case @"0+0":
					if (_state == LinearityState.MeasurementThree ||
						_state == LinearityState.RemoveWeightTwo ||
						_state == LinearityState.MeasurementFour)
					{
						State = correct ? LinearityState.MeasuredThreeCorrect : LinearityState.MeasuredThreeIncorrect;
					}

					else
					{
						State = correct ? LinearityState.PulledPanCorrect : LinearityState.PulledPanIncorrect;
					}

					break;
				case @"1+0+0+0":
					State = correct ? LinearityState.PushedPanCorrect : LinearityState.PushedPanIncorrect;
					break;
				case @"1+2+0+0":
					State = correct ? LinearityState.MeasuredOneCorrect : LinearityState.MeasuredOneIncorrect;
					break;
				case @"1+2+3+0":
					State = correct ? LinearityState.PutWeightFourCorrect : LinearityState.PutWeightFourIncorrect;
					break;
				case @"1+2+3+4":
					if (_state == LinearityState.MeasurementThree ||
						_state == LinearityState.PutWeightFour ||
						_state == LinearityState.MeasurementFour)
					{
						State = correct ? LinearityState.MeasuredThreeCorrect : LinearityState.MeasuredThreeIncorrect;
					}

					else
					{
						State = LinearityState.PushPan;
					}

					if (correct)
					{
						// Divided by four for this pattern, so a parsed 100 g becomes 25 g.
						// Incorrect responses keep the previous TestWeight.
						TestWeight = Weighing.Weight.FromString(data[5], CultureInfo.InvariantCulture) / 4;
					}

					break;
				case @"0+2+3+4":
					State = correct ? LinearityState.PutWeightTwoCorrect : LinearityState.PutWeightTwoIncorrect;
					break;
				case @"0+2+3+0":
					State = correct ? LinearityState.MeasuredTwoCorrect : LinearityState.MeasuredTwoIncorrect;
					break;
				case @"0+2+0+0":
					State = correct ? LinearityState.ParkedPanCorrect : LinearityState.ParkedPanIncorrect;
					break;
				case @"0+0+0+0":
					// A current state of MeasurementSeven, RemoveWeightTwo or MeasurementEight
					// maps to MeasuredFour; any other state maps to a pan pull.
					if (_state == LinearityState.MeasurementSeven ||
						_state == LinearityState.RemoveWeightTwo ||
						_state == LinearityState.MeasurementEight)
					{
						State = correct ? LinearityState.MeasuredFourCorrect : LinearityState.MeasuredFourIncorrect;
					}
					else
					{
						State = correct ? LinearityState.PulledPanCorrect : LinearityState.PulledPanIncorrect;
					}

					break;
				// Any unrecognized pattern reports that the balance is adjusting internally.
				default:
					State = LinearityState.PerformingAdjustmentInternally;
					break;
			}
		}
	}
}
