/*
 * Runs the factory zero adjustment on the balance and exposes its progress as an observable State.
 * EnsureModeAsync first brings the balance into PrePlot mode through the mode manager and maps the
 * manager's states onto adjustment states. Execute then sends "XP0620 0" followed by the zero
 * command "XP0625 1". The rows streamed back by the zero command move State through OnNewResponse.
 * Command failures are turned into an error type and an ExecutorResult from the failure's message
 * code. Subclasses can replace ZeroCommand or Execute and set the error type through TypeOfError.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.FactoryZero;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances
{
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public class FactoryZeroAdjustment : ObservableObject, IFactoryZeroAdjustment, ISharedExtension
    {
        private readonly ISicsClient _sicsClient;
        private readonly IBalanceModeManager _balanceModeManager;

        private FactoryZeroAdjustmentState _state;
        protected ISicsClient SicsClient => _sicsClient;

        public FactoryZeroAdjustmentState State
        {
            get => _state;
            // Every assignment raises PropertyChanged, even when the value is unchanged.
            set
            {
                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        /// <summary>
        /// Busy while Execute runs, then Finished, NeedsUserAction or InformUser.
        /// </summary>
        public ExecutorResult Result { get; private set; }

        private EErrorType _typeOfError;

        public EErrorType ErrorType()
        {
            return _typeOfError;
        }

        /// <summary>
        /// Write-only for subclasses; readers use ErrorType().
        /// </summary>
        protected EErrorType TypeOfError
        {
            set
            {
                _typeOfError = value;
            }
        }

        public FactoryZeroAdjustment(ISicsClient sicsClient, IBalanceModeManager balanceModeManager)
        {
            if (sicsClient == null)
            {
                throw new ArgumentNullException(nameof(sicsClient));
            }
            if (balanceModeManager == null)
            {
                throw new ArgumentNullException(nameof(balanceModeManager));
            }
            _balanceModeManager = balanceModeManager;
            _sicsClient = sicsClient;
        }

        public async Task EnsureModeAsync(CancellationToken cancellationToken)
        {
            // ChangeModeRequested maps to SwitchingToPreplotMode, and any other manager state,
            // such as UnlockNeeded, maps to UnlockingService.
            await _balanceModeManager.EnsureModeAsync(BalanceMode.PrePlot,
                state => State = state == BalanceModeManagerState.ChangeModeRequested ? FactoryZeroAdjustmentState.SwitchingToPreplotMode : FactoryZeroAdjustmentState.UnlockingService, cancellationToken);
        }

        protected virtual async Task ZeroCommand(CancellationToken cancellationToken)
        {
            var command = new ListReadCommand(_sicsClient, OnNewResponse, "XP0625");
            // 100000 ms is 100 s, enough for the streamed zero sequence.
            command.TimeoutMs = 100000;
            await command.AddArgument(1).ExecuteAsync(cancellationToken);
        }

        public virtual async Task Execute(CancellationToken cancellationToken)
        {
            // If an exception other than CommandFailedException escapes, Result stays Busy and the
            // error type stays GeneralError.
            Result = ExecutorResult.Busy;
            TypeOfError = EErrorType.GeneralError;
            try
            {
                  await new StatusCommand(_sicsClient, "XP0620").AddArgument(0).ExecuteAsync(cancellationToken);
                  await ZeroCommand(cancellationToken);
                  Result = ExecutorResult.Finished;
            }
            catch (CommandFailedException e)
            {
                // The message carries a numeric code. Codes 0 and 1 ask the user to unlock service
                // or switch to PrePlot mode. Codes 2 to 5 only inform the user.
                switch (e.Message)
                {
                    case "0":
                        TypeOfError = EErrorType.UnlockService;
                        Result = ExecutorResult.NeedsUserAction;
                        break;
                    case "1":
                        TypeOfError = EErrorType.SwitchToPreplotMode;
                        Result = ExecutorResult.NeedsUserAction;
                        break;
                    case "2": 
                        TypeOfError = EErrorType.NotDoneTimedOut;
                        Result = ExecutorResult.InformUser;
                        break;
                    case "3":
                        TypeOfError = EErrorType.NotDoneRestartRequired;
                        Result = ExecutorResult.InformUser;
                        break;
                    case "4": 
                        TypeOfError = EErrorType.NotDoneCancelled;
                        Result = ExecutorResult.InformUser;
                        break;
                    case "5":
                        TypeOfError = EErrorType.RangeAxisTooClose;
                        Result = ExecutorResult.InformUser;
                        break;
                    default:
                        // An unknown code whose response data starts with "I" counts as Other. Any
                        // other unknown code throws ArgumentOutOfRangeException, leaving Result at
                        // Busy.
                        if (e.Response != null && e.Response.Data.Count > 0 && e.Response.Data[0] == "I")
                        {
                            TypeOfError = EErrorType.Other;
                            Result = ExecutorResult.InformUser;
                            break;
                        }
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        protected void OnNewResponse(IReadOnlyList<string> data)
        {
            // Single-field rows carry no progress and are skipped.
            if (data.Count == 1)
            {
                return;
            }
            if (data.Count != 6)
            {
                throw new ResponseParsingException();
            }

            // The third field is the row kind: "D" marks completion and "R" a reading step.
            switch (data[2])
            {
                case "D":
                    State = FactoryZeroAdjustmentState.Done;
                    break;
                case "R":
                    // Only even step numbers change State. For example, a row with "4" as its
                    // second field and an empty fifth field sets Zero, a non-empty fifth field
                    // sets ZeroPlusScale, and a step of "3" leaves State unchanged.
                    if (int.Parse(data[1]) % 2 == 0)
                    {
                        State = data[4] == String.Empty ? FactoryZeroAdjustmentState.Zero : FactoryZeroAdjustmentState.ZeroPlusScale;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
