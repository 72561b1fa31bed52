/*
 * Runs an external service sensitivity adjustment by sending the XP0601 list command with the
 * reference weight in grams through the SICS client. Streamed responses go to OnNewResponse, which
 * sets State to confirmed when the reported difference is zero and to calculated otherwise.
 * Execute then turns the command outcome into Result and TypeOfError.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity
{
    public class ExternalServiceSensitivityBaseAdjustment : ServiceSensitivityAdjustmentBase, IExtServiceSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public ExternalServiceSensitivityBaseAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
            : base(balance, balanceModeManager)
        {
            if (sicsClient == null) throw new ArgumentNullException(nameof(sicsClient));

            _sicsClient = sicsClient;
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // One-item responses are ignored, and anything other than three items throws. The
            // third item is parsed as a weight using the invariant culture, so "0.00" leads to
            // AdjustmentCorrectionConfirmed and "0.02" leads to AdjustmentCorrectionCalculated.
            if (data.Count == 1)
            {
                return;
            }
            if (data.Count != 3)
                throw new ResponseParsingException();

            var diff = Weight.FromString(data[2], System.Globalization.CultureInfo.InvariantCulture);
            State = diff.Gram == 0 ? SensitivityAdjustmentState.AdjustmentCorrectionConfirmed : SensitivityAdjustmentState.AdjustmentCorrectionCalculated;
        }

        public override async Task Execute(CancellationToken cancellationToken)
        {
            // The outcome fields are cleared first, so values from an earlier run do not survive
            // into this one.
            Result = ExecutorResult.Undefined;
            ResultString = String.Empty;
            TypeOfError = EErrorType.None;

            try
            {
                // The command may take up to 100000 ms, that is 100 seconds.
                var cmd = new ListReadCommand(_sicsClient, OnNewResponse, "XP0601")
                {
                    TimeoutMs = 100000
                };
                await cmd.AddArgument(ReferenceWeight.Gram).ExecuteAsync(cancellationToken);

                // Result becomes Ok only when ExecuteAsync completes without throwing.
                Result = ExecutorResult.Ok;
            }
            catch (CommandFailedException ex)
            {
                // An XP0601 rejection with the single item "I" ends the run as an error, as the
                // message-based "I" case below does.
                if (ex.Response.ResponseCode == "XP0601" && ex.Response.Data.Count == 1 && ex.Response.Data[0] == "I")
                {
                    TypeOfError = EErrorType.Failed;
                    Result = ExecutorResult.Error;
                    return;
                }

                // cancelled and timeout have special handling - are not real errors - just informing about what happen
                switch (ex.Message)
                {
                    // The failure message "0" maps to a timeout and "1" maps to an abort.
                    case "0":
                        TypeOfError = EErrorType.TimeOut;
                        Result = ExecutorResult.Timeout;
                        break;
                    case "1":
                        TypeOfError = EErrorType.Cancel;
                        Result = ExecutorResult.Aborted;
                        break;
                    default:
                        if (ex.Message.StartsWith("Command failed with status I"))
                        {
                            TypeOfError = EErrorType.Failed;
                            Result = ExecutorResult.Error;
                            break;
                        }
                        // Any other failure message is rethrown as ArgumentOutOfRangeException,
                        // which leaves Result at Undefined.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
