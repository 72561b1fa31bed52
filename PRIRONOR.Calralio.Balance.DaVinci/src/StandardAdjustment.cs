/*
 * Runs a standard adjustment over SICS: Execute sends XP0623 with the reference weight in grams
 * and awaits the command, while OnNewResponse, handed to the command, maps intermediate data lines
 * onto State. A failed command becomes an error type and a failure Result rather than an
 * exception, unless its reason is unknown. Set ReferenceWeight before calling Execute.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    public class StandardAdjustment : ObservableObject, Balance.Adjustment.Standard.StandardAdjustment.IStandardAdjustment
    {
        private readonly ISicsClient _sicsClient;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        private StandardAdjustmentState _state;

        /// <summary>
        /// Reset to None at the start of each Execute and returned by ErrorType().
        /// </summary>
        private EErrorType _typeOfError;

        public ExecutorResult Result { get; private set; }

        public StandardAdjustmentState State
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged("State");
            }
        }

        public EErrorType ErrorType()
        {
            return _typeOfError;
        }

        public Weight ReferenceWeight { get; set; }

        public StandardAdjustment(ISicsClient sicsClient)
        {
            if (sicsClient == null)
            {
                throw new ArgumentNullException("sicsClient");
            }
            _sicsClient = sicsClient;
        }

        public async Task Execute(CancellationToken cancellationToken)
        {
            // Clear the previous outcome first so a stale result is never reported for this run.
            Result = ExecutorResult.Undefined;
            _typeOfError = EErrorType.None;
            try
            {
                var command = new ListReadCommand(_sicsClient, OnNewResponse, "XP0623");
                // 180000 ms allows the whole adjustment three minutes.
                command.TimeoutMs = 180000;
                // Arguments go 1, then the weight in grams, e.g. 1 and 200 for a 200 g weight; a
                // null ReferenceWeight throws here, outside the handled failure.
                await command.AddArgument(1).AddArgument(ReferenceWeight.Gram).ExecuteAsync(cancellationToken);

                Result = ExecutorResult.Success;
            }
            catch (CommandFailedException e)
            {
                // An XP0623 reply with exactly one data field, I, is handled before the message
                // codes below.
                if (e.Response.ResponseCode == "XP0623" && e.Response.Data.Count == 1 && e.Response.Data[0] == "I")
                {
                    _typeOfError = EErrorType.InternalAdjustmentAborted; //Internal adjustment aborted
                    Result = ExecutorResult.Fail;
                    return;
                }

               // Otherwise the exception message is matched as a single-digit reason code from 0
               // to 5.
               switch (e.Message)
               {
                case "0":
                    _typeOfError = EErrorType.TooFewPoints; //Too few points
                    Result = ExecutorResult.Failed;
                    break;
                case "1":
                    _typeOfError = EErrorType.ConvergenceFailed; //Convergence failed
                    Result = ExecutorResult.Fail;
                    break;
                case "2":
                    _typeOfError = EErrorType.IntervalIsTooBig; //Interval is too big
                    Result = ExecutorResult.Fail;
                    break;
                case "3":
                    _typeOfError = EErrorType.AbortedByUser; //Adjustment aborted by user
                    Result = ExecutorResult.Fail;
                    break;
                case "4":
                    _typeOfError = EErrorType.CalibrationCompleted; //Calibration completed
                    Result = ExecutorResult.Fail;
                    break;
                case "5":
                    _typeOfError = EErrorType.ConfigurationChanged; //Configuration changed
                    Result = ExecutorResult.Fail;
                    break;
                default:
                    if (e.Message.StartsWith("Command failed with status I"))
                    {
                        _typeOfError = EErrorType.InternalAdjustmentAborted; //Internal adjustment aborted
                        Result = ExecutorResult.Fail;
                        break;
                    }
                    // Unknown messages leave Execute as ArgumentOutOfRangeException with Result
                    // still Undefined and the error type None.
                    throw new ArgumentOutOfRangeException();
               }
            }
        }

        /// <summary>
        /// Callback for read data: one-field lines are skipped, six-field lines set State, other
        /// counts throw ResponseParsingException.
        /// </summary>
        private void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data.Count == 1)
            {
                return;
            }
            if (data.Count != 6)
            {
                throw new ResponseParsingException();
            }

            // Field 1 picks the phase, field 2 the variant: phase 3 with R sets AutoBegin, with
            // anything else AutoEnd.
            switch (data[1])
            {
                case "0":
                    State = data[2] == "R" ? StandardAdjustmentState.Accepted : StandardAdjustmentState.InProgress;
                    break;
                case "1":
                    State = data[2] == "R" ? StandardAdjustmentState.Started : StandardAdjustmentState.InProgress;
                    break;
                case "2":
                    State = data[2] == "R" ? StandardAdjustmentState.Accepted : StandardAdjustmentState.InProgress;
                    break;
                case "3":
                    State = data[2] == "R" ? StandardAdjustmentState.AutoBegin : StandardAdjustmentState.AutoEnd;
                    break;
                case "4":
                    State = data[2] == "R" ? StandardAdjustmentState.Success : StandardAdjustmentState.Fail;
                    break;
                case "5":
                    State = data[2] == "R" ? StandardAdjustmentState.Started : StandardAdjustmentState.InProgress;
                    break;
                case "6":
                    State = data[2] == "R" ? StandardAdjustmentState.Accepted : State = StandardAdjustmentState.InProgress;
                    break;
                // Phases outside 0 to 6 throw rather than leaving State unchanged.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
