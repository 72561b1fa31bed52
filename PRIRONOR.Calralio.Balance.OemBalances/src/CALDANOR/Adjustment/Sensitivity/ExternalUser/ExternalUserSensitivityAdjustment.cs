/*
 * Runs a user-performed external sensitivity adjustment as a step-controlled SICS command. Before
 * the start it sends a status command and then reads the balance's definition unit. GetSicsCommand
 * builds and stores the command, whose responses arrive in OnNewResponse. That handler sets
 * IsWaitingToContinue on a "C" response, ignores "A" and "B", and otherwise parses a six-field
 * response to set State. Continue resumes the stored command and absorbs a failure whose first
 * response field is "I".
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Sensitivity.ExternalUser
{
    public class ExternalUserSensitivityAdjustment : ExternalUserSensitivityBaseAdjustment,
        IExternalUserSensitivityAdjustmentWithStepControl
    {
        #region Data

        private readonly ISicsClient _sicsClient;
        /// <summary>
        /// Used to read the definition unit and also passed to the base constructor.
        /// </summary>
        private readonly IBalance _balance;

        public bool IsWaitingToContinue { get; private set; } = false;

        private AdjustmentWithStepControlCommand _command;
        /// <summary>
        /// Starts as grams and is replaced with the balance's unit before each start.
        /// </summary>
        private Unit _definitionUnit = Unit.Gram;

        #endregion Data

        public ExternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) 
            : base(sicsClient, balance, balanceModeManager)
        {
            _sicsClient = sicsClient;
            _balance = balance;
        }

        /// <summary>
        /// Keeps the command because Continue resumes this same instance.
        /// </summary>
        protected override SicsCommand GetSicsCommand()
        {
            // No argument is added, unlike the weight-based command; each call replaces the
            // command Continue resumes.
            _command = new AdjustmentWithStepControlCommand(_sicsClient, OnNewResponse, "C2");
            return _command;
        }

        protected override async Task PerformAdditionalTasksBeforeStartingAdjustment(CancellationToken cancellationToken)
        {
            await new StatusCommand(_sicsClient, "C5").AddArgument(1).ExecuteAsync(cancellationToken);
            // Runs only after the status command has completed without throwing.
            _definitionUnit = await _balance.GetDefinitionUnitAsync(cancellationToken);
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data[0] == "C")
            {
                IsWaitingToContinue = true;
            }

            // "A" and "B" return without changing State. A "C" response falls through to the
            // checks below, so it also needs six fields. The base handler is not called.
            if (data[0] == "B" || data[0] == "A")
            {
                return;
            }

            // Every other response must have exactly six fields, otherwise
            // ResponseParsingException is thrown.
            if (data.Count != 6)
                throw new ResponseParsingException();

            // The sixth field is parsed with the invariant culture.
            var actual = Weight.FromString(data[5], System.Globalization.CultureInfo.InvariantCulture);

            // Exactly zero grams counts as passed; any other value, for example 0.02 g, counts as
            // failed.
            State = actual.Gram == 0 ? SensitivityAdjustmentState.AdjustmentPassed : SensitivityAdjustmentState.AdjustmentFailed;
        }

        public async Task Continue()
        {
            try
            {
                IsWaitingToContinue = false;
                await _command.Continue();
            }
            catch (CommandFailedException e)
            {
                // Only an "I" first field is turned into ErrorId_8 with an error result; any other
                // failure leaves Continue with ArgumentOutOfRangeException.
                if (e.Response.Data[0] == "I")
                {
                    // Wait adjustment timeout exceeded.
                    TypeOfError = EErrorType.ErrorId_8;
                    Result = ExecutorResult.Error;
                }
                else
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        public void Initialize()
        {
            // Resets only the waiting flag; the stored command and the unit are kept.
            IsWaitingToContinue = false;
        }
    }
}
