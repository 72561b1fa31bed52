/*
 * Runs a sensitivity adjustment on the balance as a SICS command that advances one step at a time
 * on request. GetSicsCommand builds the command with the weight as its argument, stores it and
 * registers OnNewResponse as its response callback. OnNewResponse sets IsWaitingToContinue when a
 * response's first field is "C" and then hands every response to the base handler. Continue clears
 * that flag, resumes the stored command and turns known command failures into an error type and
 * result. Initialize clears the flag so that a new run does not start in a waiting state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Sensitivity.ExternalService
{
    public class ExternalServiceSensitivityAdjustment : ExternalServiceSensitivityBaseAdjustment,
        IExternalServiceSensitivityAdjustmentWithStepControl
    {
        #region Data

        /// <summary>
        /// Every command this class builds is given this client; the constructor rejects null.
        /// </summary>
        private readonly ISicsClient _sicsClient;

        /// <summary>
        /// Holds the command from the latest GetSicsCommand call, so Continue needs a command to
        /// have been built first.
        /// </summary>
        private AdjustmentWithStepControlCommand _command;

        #endregion Data

        /// <summary>
        /// Checks if the adjustment is waiting for the user to perform the next step.
        /// </summary>
        public bool IsWaitingToContinue { get; private set; } = false;

        public ExternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
            : base(balance, balanceModeManager)
        {
            // Only the client is checked here; balance and mode manager go straight to the base
            // constructor.
            if (sicsClient == null)
            {
                throw new ArgumentNullException(nameof(sicsClient));
            }

            _sicsClient = sicsClient;
        }

        /// <summary>
        /// Keeps the command because Continue resumes this same instance.
        /// </summary>
        protected override SicsCommand GetSicsCommand(decimal weight)
        {
            // Each call creates a new command, and that command replaces the one Continue would
            // resume.
            _command = new AdjustmentWithStepControlCommand(_sicsClient, OnNewResponse, "XP0624");
            // The requested weight is the only argument added to the command.
            _command.AddArgument(weight);
            return _command;
        }

        protected override async Task PerformAdditionalTasksBeforeStartingAdjustment(CancellationToken cancellationToken)
        {
            // Sends a status command with argument 1 and awaits it, so a failure or cancellation
            // here surfaces as an exception from this method.
            await new StatusCommand(_sicsClient, "XP0620").AddArgument(1).ExecuteAsync(cancellationToken);
        }
        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // Reads the first field without checking the count. The flag stays set until Continue
            // or Initialize clears it.
            if (data[0] == "C")
            {
                IsWaitingToContinue = true;
            }

            // Responses marked "C" are passed on to the base handler as well.
            base.OnNewResponse(data);
        }

        public async Task Continue()
        {
            try
            {
                // Cleared before the await, so it stays false even if resuming fails.
                IsWaitingToContinue = false;
                await _command.Continue();
            }
            catch (CommandFailedException e)
            {
                // Maps the failure message to an outcome: "0" gives ErrorId_1 with a warning, "1"
                // gives ErrorId_2 with a rejection, and "2" to "5" give ErrorId_3 to ErrorId_6
                // with an error. These cases absorb the exception, so Continue completes normally.
                switch (e.Message)
                {
                    case "0":
                        TypeOfError = EErrorType.ErrorId_1;
                        Result = ExecutorResult.Warning;
                        break;
                    case "1":
                        TypeOfError = EErrorType.ErrorId_2;
                        Result = ExecutorResult.Rejected;
                        break;
                    case "2":
                        TypeOfError = EErrorType.ErrorId_3;
                        Result = ExecutorResult.Error;
                        break;
                    case "3":
                        TypeOfError = EErrorType.ErrorId_4;
                        Result = ExecutorResult.Error;
                        break;
                    case "4":
                        TypeOfError = EErrorType.ErrorId_5;
                        Result = ExecutorResult.Error;
                        break;
                    case "5":
                        TypeOfError = EErrorType.ErrorId_6;
                        Result = ExecutorResult.Error;
                        break;
                    default:
                        // A message with this prefix maps to ErrorId_8; any other unmatched
                        // message leaves Continue with ArgumentOutOfRangeException.
                        if (e.Message.StartsWith("Command failed with status I"))
                        {
                            // Wait adjustment timeout exceeded.
                            TypeOfError = EErrorType.ErrorId_8;
                            Result = ExecutorResult.Error;
                            break;
                        }
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Resets only the waiting flag; the stored command is kept.
        /// </summary>
        public void Initialize()
        {
            IsWaitingToContinue = false;
        }
    }
}
