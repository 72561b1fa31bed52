/*
 * Runs the standard adjustment with "XP0603", passing ReferenceWeight in grams and allowing three
 * minutes (3 × 60000 = 180000 ms). Each response goes to OnNewResponse, which turns the status
 * code in the second field into State. Every assignment to State raises a property-changed
 * notification, so observers can follow progress. Result and the error type are reset at the start
 * of each run. Result becomes Ok when the command completes, or is chosen from the failure
 * message. ReferenceWeight must be set before Execute is called.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Standard
{
	public class StandardAdjustment : ObservableObject, PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment.IStandardAdjustment, ISharedExtension
	{
		private readonly ISicsClient            _sicsClient;
		private          StandardAdjustmentState _state;
		private          EErrorType              _typeOfError;

		public StandardAdjustment(ISicsClient sicsClient)
		{
			_sicsClient = sicsClient;
		}

		public ExecutorResult Result { get; private set; }

		public StandardAdjustmentState State
		{
			get => _state;
			set
			{
				_state = value;
				RaisePropertyChanged(nameof(State));
			}
		}

		public EErrorType ErrorType()
		{
			return _typeOfError;
		}

		public async Task Execute(CancellationToken cancellationToken)
		{
			Result       = ExecutorResult.Cancelled;
			_typeOfError = EErrorType.None;

			try
			{
				// ReferenceWeight.Gram is read inside the try, so a null ReferenceWeight throws an
				// exception that the catch below does not handle, and Result stays at Cancelled.
				ISicsCommand op = new ListReadCommand(_sicsClient, OnNewResponse, "XP0603")
				{
					TimeoutMs = 3 * 60000
				}.AddArgument(ReferenceWeight.Gram);

				await op.ExecuteAsync(cancellationToken);
				Result = ExecutorResult.Ok;
			}
			catch (CommandFailedException cex)
			{
				// The code comes from the exception's Message, not from its response data. For
				// example, "1" gives WeightNotStable with a Warning result, and any unknown
				// message falls through to SomeOther with an Error result.
				switch (cex.Message)
				{
					case "0":
						_typeOfError = EErrorType.NoDosing;
						Result       = ExecutorResult.NoCheck;
						break;
					case "1":
						_typeOfError = EErrorType.WeightNotStable;
						Result       = ExecutorResult.Warning;
						break;
					case "2":
						_typeOfError = EErrorType.EndpointNotReached;
						Result       = ExecutorResult.Error;
						break;
					default:
						_typeOfError = EErrorType.SomeOther;
						Result       = ExecutorResult.Error;
						break;
				}
			}
		}

		private void OnNewResponse(IReadOnlyList<string> data)
		{
			if (data.Count == 1)
			{
				return;
			}

			if (data.Count != 3)
			{
				throw new ResponseParsingException();
			}

			// Codes 0, 2 and 6 all map to Measuring, and codes 1 and 5 both map to Adjusting; an
			// unknown code throws.
			switch (data[1])
			{
				case "0":
					State = StandardAdjustmentState.Measuring;
					break;
				case "1":
					State = StandardAdjustmentState.Adjusting;
					break;
				case "2":
					State = StandardAdjustmentState.Measuring;
					break;
				case "3":
					State = StandardAdjustmentState.ReferenceLoaded;
					break;
				case "4":
					State = StandardAdjustmentState.Finished;
					break;
				case "5":
					State = StandardAdjustmentState.Adjusting;
					break;
				case "6":
					State = StandardAdjustmentState.Measuring;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public Weight ReferenceWeight { get; set; }
	}
}
