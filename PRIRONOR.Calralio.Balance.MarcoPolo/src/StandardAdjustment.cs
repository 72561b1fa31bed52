using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    /// <summary>
    /// Represents a Standard adjustment.
    /// </summary>
    /// <seealso cref="ObservableObject" />
    /// <seealso cref="PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment.IStandardAdjustment" />
    public class StandardAdjustment : ObservableObject, PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment.IStandardAdjustment
    {
        /// <summary>
        /// Used only to issue the adjustment command; State is driven entirely by the intermediate
        /// responses to that command.
        /// </summary>
        private readonly ISicsClient _sicsClient;

        private StandardAdjustmentState _state;
        private EErrorType _typeOfError;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="StandardAdjustment"/> class.
        /// </summary>
        /// <param name="sicsClient">The sics client.</param>
        public StandardAdjustment(ISicsClient sicsClient)
        {
            _sicsClient = sicsClient;
        }

        /// <summary>
        /// Gets the result of the operation.
        /// </summary>
        public ExecutorResult Result { get; private set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public StandardAdjustmentState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Notifies on every assignment, even when the value is unchanged, so repeated
                // progress codes still reach bindings.
                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        /// <summary>
        /// Errors the type.
        /// </summary>
        /// <returns></returns>
        public EErrorType ErrorType()
        {
            // Holds NoError until a CommandFailedException is caught during the latest Execute.
            return _typeOfError;
        }

        /// <summary>
        /// Executes the adjustment.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task Execute(System.Threading.CancellationToken cancellationToken)
        {
            // Both outcomes are reset at the start of every run, so a previous run's result never
            // carries over.
            Result = ExecutorResult.Undefined;
            _typeOfError = EErrorType.NoError;

            try
            {
                // The reference weight in grams is read once here, so changing ReferenceWeight
                // during a run has no effect. TimeoutMs is in milliseconds: 180 * 1000 = 180000
                // ms, three minutes.
                var command = new ListReadCommand(_sicsClient, OnNewResponse, "XP0603")
                {
                    // Adjustment can take longer than 1 minutes
                    TimeoutMs = 180 * 1000
                }.AddArgument(ReferenceWeight.Gram);

                await command.ExecuteAsync(cancellationToken);

                // Success is set only when the command completes without throwing; any exception
                // other than CommandFailedException leaves Result as Undefined and propagates to
                // the caller.
                Result = ExecutorResult.Success;

            }
            catch (CommandFailedException ex)
            {
                // The failure code arrives as the exception message. "0" maps to Cancelled rather
                // than Error, and any unrecognized text falls back to UnknownError.
                switch (ex.Message)
                {
                    case "0":
                        _typeOfError = EErrorType.TimedOut;
                        Result = ExecutorResult.Cancelled;
                        break;
                    case "1":
                        _typeOfError = EErrorType.ErrorInAdjustment;
                        Result = ExecutorResult.Fault;
                        break;
                    case "2":
                        _typeOfError = EErrorType.WeightNotFitting;
                        Result = ExecutorResult.Error;
                        break;
                    default:
                        _typeOfError = EErrorType.UnknownError;
                        Result = ExecutorResult.Error;
                        break;
                }
            }
            
        }

        /// <summary>
        /// Called when a new response is available.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        private void OnNewResponse(IReadOnlyList<string> data)
        {
            //Command has been acknowledged return
            if (data.Count == 1)
                return;

            // A response should always have a length set of 3
            if (data.Count != 3)
                throw new ResponseParsingException();

            // The progress code is the second of the three fields. Several codes map to the same
            // state, and an unlisted code throws from inside the response callback.
            switch (data[1])
            {
                // adjust
                case "0":
                    State = StandardAdjustmentState.Adjusting;
                    break;

                // zero start
                case "1":
                    State = StandardAdjustmentState.ZeroAdjustment;
                    break;

                // sensitivity
                case "2":
                    State = StandardAdjustmentState.Adjusting;
                    break;

                // put weight on
                case "3":
                    State = StandardAdjustmentState.RemoveWeight;
                    break;

                // remove weight
                case "4":
                    State = StandardAdjustmentState.Waiting;
                    break;

                // zero start
                case "5":
                    State = StandardAdjustmentState.ZeroAdjustment;
                    break;

                // zero start
                case "6":
                    State = StandardAdjustmentState.Adjusting;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Must be set before Execute, because its gram value becomes the command argument.
        /// </summary>
        public Weight ReferenceWeight { get; set; }
    }
}
