/*
 * Runs a standard adjustment that the balance pauses between steps until it is told to continue.
 * PerformAdditionalTasksBeforeStartingAdjustment sends a status command with argument 1.
 * GetSicsCommand then builds the adjustment command and keeps it in _command. Every response of
 * that command goes to OnNewResponse, which updates IsWaitingToContinue and State. Continue
 * resumes the stored command, so it must run only after GetSicsCommand has created it. If the
 * balance rejects the resume, the failure code is turned into TypeOfError and Result.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard;
using PRIRONOR.Calralio.Sics;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Standard
{
    public class StandardAdjustment : OemStandardBaseAdjustment, IStandardAdjustmentWithStepControl
    {
        private AdjustmentWithStepControlCommand _command;
        public bool IsWaitingToContinue { get; private set; }

        public StandardAdjustment(ISicsClient sicsClient)
            : base(sicsClient)
        {
        }

        protected override SicsCommand GetSicsCommand(decimal weight)
        {
            // The command is kept in a field because Continue resumes this same instance, and each
            // later GetSicsCommand call replaces it. Passing OnNewResponse sends every response of
            // the command to the parser below.
            _command = new AdjustmentWithStepControlCommand(SicsClient, OnNewResponse, "XP0623");
            _command.AddArgument(2).AddArgument(weight);
            return _command;
        }

        protected override async Task PerformAdditionalTasksBeforeStartingAdjustment(CancellationToken cancellationToken)
        {
            // The status command is awaited, so it finishes before this method returns.
            await new StatusCommand(SicsClient, "XP0620").AddArgument(1).ExecuteAsync(cancellationToken, true, false);
        }

        /// <summary>
        /// The first field decides the waiting flag: "C" sets it and anything else clears it. The
        /// flag is set before the field count is checked, so it changes even when the response then
        /// fails to parse. A one-field response only updates the flag. A six-field response also
        /// sets State from its second field. Any other count throws ResponseParsingException. For
        /// example, ["C","3",…] gives waiting true and State Adjusting.
        /// </summary>
        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data[0] == "C")
            {
                IsWaitingToContinue = true;
            }
            else
            {
                IsWaitingToContinue = false;
            }

            if (data.Count == 1)
                return;

            if (data.Count != 6)
                throw new ResponseParsingException();

            // Codes 0, 2 and 6 all give HandlingOfCalibration, and codes 1 and 5 give
            // HandlingOfUnderLoad. Any code outside 0–6 throws ArgumentOutOfRangeException.
            switch (data[1])
            {
                case "0":
                    State = StandardAdjustmentState.HandlingOfCalibration;
                    break;
                case "1":
                    State = StandardAdjustmentState.HandlingOfUnderLoad;
                    break;
                case "2":
                    State = StandardAdjustmentState.HandlingOfCalibration;
                    break;
                case "3":
                    State = StandardAdjustmentState.Adjusting;
                    break;
                case "4":
                    State = StandardAdjustmentState.Adjusted;
                    break;
                case "5":
                    State = StandardAdjustmentState.HandlingOfUnderLoad;
                    break;
                case "6":
                    State = StandardAdjustmentState.HandlingOfCalibration;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public async Task Continue()
        {
            try
            {
                // The flag is cleared before awaiting, so it reads false while the step runs. The
                // next "C" response sets it again.
                IsWaitingToContinue = false;
                await _command.Continue();
            }
            catch (CommandFailedException ex)
            {
                // The exception message carries the failure code. "0" gives DeviceBusy with
                // Cancelled, "1" gives CommandNotPossible with Error, "2" gives
                // AggregatorHasBeenRemoved with Failed, and any other code gives Other with
                // Failed. Exceptions of other types propagate to the caller.
                switch (ex.Message)
                {
                    case "0": // Busy
                        TypeOfError = EErrorType.DeviceBusy;
                        Result = ExecutorResult.Cancelled;
                        break;
                    case "1": // Not possible
                        TypeOfError = EErrorType.CommandNotPossible;
                        Result = ExecutorResult.Error;
                        break;
                    case "2":
                        TypeOfError = EErrorType.AggregatorHasBeenRemoved;
                        Result = ExecutorResult.Failed;
                        break;
                    default:
                        TypeOfError = EErrorType.Other;
                        Result = ExecutorResult.Failed;
                        break;
                }
            }
        }

        /// <summary>
        /// Only the waiting flag is reset; _command is left unchanged.
        /// </summary>
        public void Initialize()
        {
            IsWaitingToContinue = false;
        }
    }
}
