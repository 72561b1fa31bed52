/*
 * Runs the sensitivity adjustment with internal weights as one "XP0602" command, checks the shape
 * of each answer and passes valid answers to the base handler. Execute resets the result state,
 * awaits the command and records Passed or Failed depending on how the command ends.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Sensitivity.InternalService
{
    using System;
    using System.Collections.Generic;

    using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity;
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
    using PRIRONOR.Calralio.Sics;

    public class InternalServiceSensitivityAdjustment : ServiceSensitivityAdjustmentBase, IIntServiceSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public InternalServiceSensitivityAdjustment(
            ISicsClient sicsClient,
            IBalance balance,
            IBalanceModeManager balanceModeManager)
            : base(balance, balanceModeManager)
        {
            if (sicsClient == null)
            {
                throw new ArgumentNullException(nameof(sicsClient));
            }

            _sicsClient = sicsClient;
        }

        /// <summary>
        /// The balance moves its built-in weights itself ("XP0602") and reports each step; a refused command
        /// fails the adjustment.
        /// </summary>
        public override async System.Threading.Tasks.Task Execute(System.Threading.CancellationToken cancellationToken)
        {
            // All three values are reset first so results from an earlier run do not carry into
            // this one.
            Result = ExecutorResult.InProgress;
            ResultString = string.Empty;
            TypeOfError = EErrorType.None;
            try
            {
                // The 600000 ms timeout allows up to ten minutes. Any exception other than
                // CommandFailedException leaves the method with Result still InProgress.
                await new ListReadCommand(_sicsClient, OnNewResponse, "XP0602") { TimeoutMs = 600000 }.ExecuteAsync(cancellationToken);
                Result = ExecutorResult.Passed;
            }
            catch (CommandFailedException)
            {
                TypeOfError = EErrorType.Failed;
                Result = ExecutorResult.Failed;
            }
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // Single-field answers are skipped without error, and any count other than one or six
            // throws ResponseParsingException; only six-field answers reach the base handler.
            if (data.Count == 1)
            {
                return;
            }

            if (data.Count != 6)
            {
                throw new ResponseParsingException();
            }

            base.OnNewResponse(data);
        }
    }
}
