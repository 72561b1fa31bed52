/*
 * Runs the service-mode sensitivity adjustment with the built-in weight by sending "XP0602" over a
 * SICS client. Each answer line is passed unchanged to OnNewResponse, which maps progress codes
 * onto State. Result starts at NothingDone and ends as Executed, or as Failed with InstrumentBusy
 * when the answer is "I".
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Sensitivity.InternalServiceSensitivity
{
    public class InternalServiceSensitivityAdjustment : ServiceSensitivityAdjustmentBase, IIntServiceSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public InternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
        {
            // A null client is rejected at construction, not when Execute is first called.
            if (sicsClient == null)
            {
                throw new ArgumentNullException("sicsClient");
            }

            _sicsClient = sicsClient;
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // Single-field lines are accepted silently and leave State unchanged.
            if (data.Count == 1)
            {
                return;
            }

            // Only lines of one or three fields are valid; any other count throws.
            if (data.Count != 3)
            {
                throw new ResponseParsingException();
            }

            // In a three-field line the first field must be "B"; any other value throws
            // ArgumentOutOfRangeException.
            switch (data[0])
            {
                case "B":
                    // The second field selects the phase, and the third field is never read. Codes
                    // "2" and "4" both map to CalibratingExternalWeight. Any unlisted code falls
                    // through to the break and leaves State unchanged.
                    switch (data[1])
                    {
                        case "0":
                            State = SensitivityAdjustmentState.Adjusting;
                            return;
                        case "1":
                            State = SensitivityAdjustmentState.CalibratingInternalWeight;
                            return;
                        case "2":
                            State = SensitivityAdjustmentState.CalibratingExternalWeight;
                            return;
                        case "3":
                            State = SensitivityAdjustmentState.Updating;
                            return;
                        case "4":
                            State = SensitivityAdjustmentState.CalibratingExternalWeight;
                            return;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Adjusts with the built-in weight ("XP0602"); its answer lines go to OnNewResponse. An "I"
        /// answer means the instrument is busy.
        /// </summary>
        public override async Task Execute(CancellationToken cancellationToken)
        {
            try
            {
                // Reset first, so a cancelled or failed run does not keep an earlier Executed
                // result.
                Result = ExecutorResult.NothingDone;
                // The handler gets the lines unmodified, so field 0 is the "B" marker that
                // OnNewResponse checks. The timeout is 100 seconds.
                var command = new ListReadCommand(_sicsClient, OnNewResponse, "XP0602")
                {
                    TimeoutMs = 100000
                };

                await command.ExecuteAsync(cancellationToken, true, false);
                Result = ExecutorResult.Executed;
            }
            catch (CommandFailedException exception) when (exception.Response.Data[0] == "I")
            {
                // Only an "I" answer is caught; other failures propagate to the caller.
                TypeOfError = EErrorType.InstrumentBusy;
                Result = ExecutorResult.Failed;
            }
        }
    }
}
