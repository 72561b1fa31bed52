/*
 * Runs a standard adjustment by sending a single list-read SICS command "XP0603" with the
 * reference weight in grams as its argument and a ten-minute timeout, and turns its progress
 * responses into a State that raises change notifications. Execute first resets Result and the
 * error type, then awaits the command; OnNewResponse is the callback the command calls for each
 * response, and it drives State while the command runs. If the command fails with a
 * CommandFailedException, the failure message is read as a code and turned into an error type and
 * Result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Standard
{
    public class StandardAdjustment : ObservableObject, ISharedExtension, IStandardAdjustment
    {
        /// <summary>
        /// Client that the list-read command in Execute is sent through.
        /// </summary>
        private readonly ISicsClient _sicsClient;

        public StandardAdjustment(ISicsClient sicsClient)
        {
            _sicsClient = sicsClient;        
        }

        public ExecutorResult Result { get; private set; }

        private StandardAdjustmentState _state;
        /// <summary>
        /// The setter raises a change notification on every assignment, even when the value does
        /// not change, so observers see each response from OnNewResponse.
        /// </summary>
        public StandardAdjustmentState State 
        {
            get { return _state; }
            set 
            {
                _state = value;
                RaisePropertyChanged(nameof(State));
            } 
        }

        public Weight ReferenceWeight { get; set; }

        /// <summary>
        /// Error from the latest Execute; it is reset to NoError at the start of each run.
        /// </summary>
        private EErrorType _typeOfError;
        public EErrorType ErrorType()
        {
            return _typeOfError;
        }
        /// <summary>
        /// Result stays Unknown until the command returns or fails with CommandFailedException; any
        /// other exception propagates and leaves Result as Unknown.
        /// </summary>
        public virtual async Task Execute(CancellationToken cancellationToken)
        {
            Result = ExecutorResult.Unknown;
            _typeOfError = EErrorType.NoError;
            
            try
            {
                // TimeSpan.FromMinutes(10) is 600000 ms, which fits easily in an int.
                var listReadCommand = new ListReadCommand(_sicsClient, OnNewResponse, "XP0603", null)
                {
                    TimeoutMs = (int)TimeSpan.FromMinutes(10).TotalMilliseconds
                };
                await listReadCommand.AddArgument(ReferenceWeight.Gram).ExecuteAsync(cancellationToken, true, false);

                Result = ExecutorResult.Completed;
            }
            catch (CommandFailedException exception)
            {
                // Failure codes: "0" gives FactoryZeroPointFailed with Restarted, "1" gives
                // FactoryRangeFailed with Stopped, "2" gives InsufficientWeighingRange with
                // Failed, and any other text gives Unknown with Failed.
                switch (exception.Message)
                {
                    case "0":
                        
                        _typeOfError = EErrorType.FactoryZeroPointFailed;
                        Result = ExecutorResult.Restarted;
                        break;
                    case "1":
                        
                        _typeOfError = EErrorType.FactoryRangeFailed;
                        Result = ExecutorResult.Stopped;
                        break;
                    case "2":
                        
                        _typeOfError = EErrorType.InsufficientWeighingRange;
                        Result = ExecutorResult.Failed;
                        break;
                    default:
                        _typeOfError = EErrorType.Unknown;
                        Result = ExecutorResult.Failed;
                        break;
                }                
                        
            }
        }

        private void OnNewResponse(IReadOnlyList<string> data)
        {
            // A one-field response carries no state and is skipped; any length other than one or
            // three is rejected.
            if (data.Count == 1)
            {
                return;
            }

            if (data.Count != 3)
            {
                throw new ResponseParsingException();
            }

            // The second field picks the state; for example, fields [x, "4", y] give Adjusting.
            // Codes 0, 2 and 6 give Off, 1 and 5 give ApplyWeight, and 3 gives Done.
            switch (data[1])
            {
                case "0":
                    State = StandardAdjustmentState.Off;
                    break;
                case "1":
                    State = StandardAdjustmentState.ApplyWeight;
                    break;
                case "2":
                    State = StandardAdjustmentState.Off;
                    break;
                case "3":
                    State = StandardAdjustmentState.Done;
                    break;
                case "4":
                    State = StandardAdjustmentState.Adjusting;
                    break;
                case "5":
                    State = StandardAdjustmentState.ApplyWeight;
                    break;
                case "6":
                    State = StandardAdjustmentState.Off;
                    break;
                default:
                    // An unknown code throws here, inside the response callback.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
