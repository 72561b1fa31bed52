/*
 * Runs a step-controlled linearity adjustment over the SICS client. The base class asks for a
 * method number and a command, and this class builds an AdjustmentWithStepControlCommand whose
 * responses come back through OnNewResponse. A response whose first field is "C" marks the
 * adjustment as paused. Continue clears that flag, resumes the same stored command, and turns a
 * failure message into an ExecutorResult. An "XP0620" status command with argument 1 is sent
 * before the adjustment starts, and Initialize only clears the waiting flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Linearity
{
    public class LinearityAdjustment : BaseClasses.Adjustment.Linearity.LinearityBaseAdjustment, ILinearityAdjustmentWithStepControl
    {
        /// <summary>
        /// Holds the command built most recently by GetSicsCommand, and Continue resumes this
        /// instance. It stays null until the base class has asked for a command, and each new
        /// request replaces it.
        /// </summary>
        private AdjustmentWithStepControlCommand _command;

        /// <summary>
        /// Set to true when a response starts with "C" and cleared by Continue and Initialize; the
        /// activity and view model read it to decide between resuming and advancing.
        /// </summary>
        public bool IsWaitingToContinue { get; private set; }

        public LinearityAdjustment(ISicsClient sicsClient, IBalance balance) : base(sicsClient, balance)
        {
        }

        /// <summary>
        /// ExtraLinearity gives method 3 and Linearity gives method 6; any other enum value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected override int GetLinearityMethodNumber(LinearityMethod linearityMethod)
        {
            switch (linearityMethod)
            {
                case LinearityMethod.ExtraLinearity:
                    return 3;
                case LinearityMethod.Linearity:
                    return 6;
                default:
                    throw new ArgumentOutOfRangeException(nameof(linearityMethod), linearityMethod, null);
            }
        }

        protected override SicsCommand GetSicsCommand(int methodNumber, decimal weight)
        {
            // The command is stored in the field as well as returned, so that Continue can later
            // resume this same running command.
            _command = new AdjustmentWithStepControlCommand(SicsClient, OnNewResponse, AdjustmentCommandCode);

            // Arguments go out as method number then weight, for example 6 and the reference
            // weight for a Linearity run.
            _command.AddArgument(methodNumber)
                .AddArgument(weight);

            return _command;
        }

        protected override async Task PerformAdditionalTasksBeforeStartingAdjustment(CancellationToken cancellationToken)
        {
            // Awaited before the adjustment starts, so an exception from this command propagates
            // out and the adjustment does not begin.
            await new StatusCommand(SicsClient, "XP0620")
                .AddArgument(1)
                .ExecuteAsync(cancellationToken, discardData: true);
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // The first field is indexed directly, so every response is expected to hold at least
            // one element.
            if (data[0] == "C")
            {
                IsWaitingToContinue = true;
            }

            // The base handler still receives every response, including the "C" pause response.
            base.OnNewResponse(data);
        }

        public async Task Continue()
        {
            try
            {
                // The flag is cleared before the await, so it already reads false while the resume
                // is running, even if the command then fails.
                IsWaitingToContinue = false;
                await _command.Continue();
            }
            catch (CommandFailedException e)
            {
                // The exception message carries a code. "0" maps to Failed, "1" to Aborted, and
                // "2" or any other text to Unsuccessful. Exceptions of other types are not caught
                // here.
                switch (e.Message)
                {
                    case "0":
                        ExecutorResult = ExecutorResult.Failed;
                        break;
                    case "1":
                        ExecutorResult = ExecutorResult.Aborted;
                        break;
                    case "2":
                        ExecutorResult = ExecutorResult.Unsuccessful;
                        break;
                    default:
                        ExecutorResult = ExecutorResult.Unsuccessful;
                        break;
                }
            }
        }

        public void Initialize()
        {
            IsWaitingToContinue = false;
        }
    }
}
