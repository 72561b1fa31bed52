namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService
{
    using System;
    using System.Collections.Generic;
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Sics;

    /// <summary>
    /// Base implementation for an external service sensitivity adjustment.
    /// External service sensitivity is capalble of calibrating the balance by using an external weight calibrator.
    /// Classes implementing this abstract class are responsible for communicating with the external weight calibrator themselves.
    /// </summary>
    public abstract class ExternalServiceSensitivityBaseAdjustment : ServiceSensitivityAdjustmentBase
    {
        /// <summary>
        /// Gets or sets the definition unit of the balance
        /// </summary>
        public Unit DefinitionUnit { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalServiceSensitivityBaseAdjustment"/> class.
        /// </summary>
        /// <param name="balance">
        /// The balance to execute the service sensitivity adjustment on.
        /// </param>
        /// <param name="balanceModeManager">
        /// The balance mode manager
        /// </param>
        public ExternalServiceSensitivityBaseAdjustment(IBalance balance, IBalanceModeManager balanceModeManager)
            : base(balance, balanceModeManager)
        {
        }

        /// <summary>
        /// The on new response.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // A single-field response is an acknowledgement with no progress data, so it is
            // ignored rather than parsed.
            if (data.Count == 1)
            {
                return;
            }

            // Progress responses must carry exactly six fields; any other count is treated as
            // malformed before the base class reads fields by index.
            if (data.Count != 6)
            {
                throw new ResponseParsingException();
            }

            base.OnNewResponse(data);
        }

        /// <summary>
        /// Perform additional tasks before an adjustment is started.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        protected virtual System.Threading.Tasks.Task PerformAdditionalTasksBeforeStartingAdjustment(System.Threading.CancellationToken cancellationToken)
        {
            return System.Threading.Tasks.Task.FromResult(0);
        }

        /// <summary>
        /// Get the Sics Command from implemented type
        /// </summary>
        /// <param name="weight">
        /// The reference weight value.
        /// </param>
        /// <returns>
        /// A Sics Command
        /// </returns>
        protected abstract SicsCommand GetSicsCommand(decimal weight);

        /// <summary>
        /// Executes the adjustment.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation Token
        /// </param>
        /// <returns>
        /// A task.
        /// </returns>
        public override async System.Threading.Tasks.Task Execute(System.Threading.CancellationToken cancellationToken)
        {
            // Result, text and error type are cleared first so a run that fails early never
            // reports the outcome of the previous run.
            this.Result = ExecutorResult.None;
            this.ResultString = string.Empty;
            this.TypeOfError = EErrorType.None;
            try
            {
                // Subclass hooks run before the weight is converted, so they may still change
                // DefinitionUnit or ReferenceWeight.
                await PerformAdditionalTasksBeforeStartingAdjustment(cancellationToken);

                decimal parsedReferenceWeight;
                // The weight is sent in the balance's definition unit. If that text does not parse
                // as a decimal in the current culture, the gram value is sent instead, so the
                // number can silently change unit.
                var weightParsingSucceded = decimal.TryParse(this.ReferenceWeight.ToString(this.DefinitionUnit, true), out parsedReferenceWeight);
                var referenceWeight = weightParsingSucceded ? parsedReferenceWeight : this.ReferenceWeight.Gram;

                // The command is awaited, and Result becomes Ok only when no
                // CommandFailedException is raised.
                await GetSicsCommand(referenceWeight).ExecuteAsync(cancellationToken, true, false);
                this.Result = ExecutorResult.Ok;
            }
            catch (CommandFailedException executerException)
            {
                // If SAT mode is NOT activated on balance we get this status. This will occur fx. when balance is in weighing mode at the point of the test.
                if (executerException.Response.ResponseCode == "XP0624"
                    && executerException.Response.Data.Count == 1
                    && executerException.Response.Data[0] == "I")
                {
                    // This path ends the run as an error while TypeOfError reports the
                    // calibration status, as the message-based "I" case below does.
                    this.TypeOfError = EErrorType.C0NotCalibratedToSpec;
                    this.Result = ExecutorResult.Error;
                    return;
                }
             
                // The device reports its error code as the exception message; each digit maps to
                // one error type and result.
                switch (executerException.Message)
                {
                    case "0":
                        this.TypeOfError = EErrorType.E0OutOfSensitivity;
                        this.Result = ExecutorResult.Aborted;
                        break;
                    case "1":
                        this.TypeOfError = EErrorType.E1Linearity;
                        this.Result = ExecutorResult.Fail;
                        break;
                    case "2":
                        this.TypeOfError = EErrorType.E2MaxCapChanged;
                        this.Result = ExecutorResult.Error;
                        break;
                    case "3":
                        this.TypeOfError = EErrorType.E3Motor;
                        this.Result = ExecutorResult.Error;
                        break;
                    case "4":
                        this.TypeOfError = EErrorType.E4HardWare;
                        this.Result = ExecutorResult.Error;
                        break;
                    case "5":
                        this.TypeOfError = EErrorType.E5CalibratorMovementFailed;
                        this.Result = ExecutorResult.Error;
                        break;
                    default:
                        if (executerException.Message.StartsWith("Command failed with status I"))
                        {
                            this.TypeOfError = EErrorType.C0NotCalibratedToSpec;
                            this.Result = ExecutorResult.Error;
                            break;
                        }

                        // Any other code is not mapped to a result, so it reaches the caller as an
                        // exception.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
