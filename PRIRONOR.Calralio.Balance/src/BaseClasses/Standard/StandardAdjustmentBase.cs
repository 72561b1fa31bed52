/*
 * Runs one standard adjustment as a single list-read command on the SICS client and tracks its
 * progress. Execute sends the command with ReferenceWeight.Gram as its argument and passes every
 * response list to OnNewResponse. OnNewResponse maps a code in the response to a State value and
 * raises a change notification, so observers can follow the current step. When the command ends,
 * Execute stores the outcome in Result and TypeOfError, translating a CommandFailedException
 * message into specific codes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Standard
{
    public class StandardAdjustmentBase : ObservableObject, IStandardAdjustmentBase, Adjustment.Standard.StandardAdjustment.IStandardAdjustment
    {
        private readonly ISicsClient _sicsClient;

        private StandardAdjustmentState _state;
        private EErrorType _typeOfError;
        public ISicsClient SicsClient => _sicsClient;

        public ExecutorResult Result { get; set; }

        public StandardAdjustmentState State
        {
            get => _state;
            set
            {
                // The notification is requested on every assignment, with no check against the
                // current value.
                _state = value;
                RaisePropertyChanged("State");
            }
        }

        public EErrorType TypeOfError
        {
            get => _typeOfError;
            set => _typeOfError = value;
        }

        public EErrorType ErrorType()
        {
            return _typeOfError;
        }

        public StandardAdjustmentBase(ISicsClient sicsClient)
        {
            _sicsClient = sicsClient ?? throw new ArgumentNullException(nameof(sicsClient));

        }
        
        /// <summary>
        /// Result and TypeOfError are reset first so a rerun never shows the previous outcome;
        /// Result stays Unknown while the command runs.
        /// </summary>
        public virtual async Task Execute(CancellationToken cancellationToken)
        {
            Result = ExecutorResult.Unknown;
            TypeOfError = EErrorType.None;
            try
            {

                // OnNewResponse is the response callback, so State can change several times before
                // this await completes.
                await new ListReadCommand(_sicsClient, OnNewResponse, "XP0603") {TimeoutMs = 180000}
                    .AddArgument(ReferenceWeight.Gram)
                    .ExecuteAsync(cancellationToken);
              
                Result = ExecutorResult.Success;
            }
            catch (CommandFailedException ex)
            {
                 // Only CommandFailedException is caught; any other exception propagates with
                 // Result left at Unknown and TypeOfError at None.
                 switch (ex.Message)
                {
                    case ("0"): 
                        TypeOfError=EErrorType.TimeOut;
                        Result = ExecutorResult.Timeout;
                        break;
                    case ("1"):
                        TypeOfError=EErrorType.Cancel; 
                        Result = ExecutorResult.Abort;
                        break;
                    case ("2"): 
                        TypeOfError=EErrorType.BuiltinWeightNotSupported; 
                        Result = ExecutorResult.Failed;
                        break;
                    default: 
                        TypeOfError=EErrorType.Failed;
                        Result = ExecutorResult.Failed;
                        break;
                }
            }
        }

        /// <summary>
        /// One-entry lists are ignored, and three-entry lists pick the state from index 1, so
        /// ["a","3","b"] sets LoadExternalWeight. Codes 0, 2 and 6 share UnloadingInternalWeight,
        /// and codes 1 and 5 share LoadingInternalWeight. Any other count throws
        /// ResponseParsingException, and an unknown code throws ArgumentOutOfRangeException.
        /// </summary>
        protected virtual void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data.Count == 1)
            {
                return;
            }

            if (data.Count != 3)
            {
                throw new ResponseParsingException();
            }

            switch (data[1])
            {
                case "0":
                    State = StandardAdjustmentState.UnloadingInternalWeight;
                    break;
                case "1":
                    State = StandardAdjustmentState.LoadingInternalWeight;
                    break;
                case "2":
                    State = StandardAdjustmentState.UnloadingInternalWeight;
                    break;
                case "3":
                    State = StandardAdjustmentState.LoadExternalWeight;
                    break;
                case "4":
                    State = StandardAdjustmentState.UnloadExternalWeight;
                    break;
                case "5":
                    State = StandardAdjustmentState.LoadingInternalWeight;
                    break;
                case "6":
                    State = StandardAdjustmentState.UnloadingInternalWeight;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Read when Execute builds the command, so it has to be assigned before Execute runs.
        /// </summary>
        public Weight ReferenceWeight { get; set; }
    }
}
