/*
 * Runs a user-driven sensitivity adjustment with an external weight over a SICS client, and reads
 * the adjustment weight the instrument asks for. Execute sends "C2" as a list-read command; each
 * answer line goes to OnNewResponse, with its first field dropped when it has more than one.
 * OnNewResponse ignores the "A" and "B" markers and turns any other field into a weight that sets
 * State. Result starts at NothingDone and becomes Executed when the command completes, or Failed
 * with InstrumentBusy on an "I" answer. GetAdjustmentWeightAsync is a separate "M19" query.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Sensitivity.ExternalUserSensitivity
{
    public class ExternalUserSensitivityAdjustment : UserSensitivityAdjustmentBase, IExtUserSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public ExternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
        {
            _sicsClient = sicsClient;
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // Execute has already dropped the leading field, so exactly one field must remain
            // here; any other count throws ResponseParsingException.
            if (data.Count != 1)
            {
                throw new ResponseParsingException();
            }

            switch (data[0])
            {
                // The begin and end markers leave State as it is.
                case "A":
                case "B":
                    break;
                default:
                    // Any other field is parsed with the invariant culture. A weight of exactly
                    // zero grams means no weight was detected, and any nonzero weight counts as
                    // measured.
                    var weight = Weight.FromString(data[0], CultureInfo.InvariantCulture);
                    State = weight.Gram == 0 ? SensitivityAdjustmentState.AdjustmentWeightNotDetected : SensitivityAdjustmentState.MeasuredAdjustmentWeight;
                    break;
            }
        }

        /// <summary>
        /// This adjustment reports no result of its own.
        /// </summary>
        public override bool HasResult => false;

        /// <summary>
        /// Adjusts with the external weight the user places ("C2"): "B" when it begins, the weight
        /// to place, "A" when done. An "I" answer means the instrument is busy.
        /// </summary>
        public override async Task Execute(CancellationToken cancellationToken)
        {
            try
            {
                // Result is reset first, so a cancellation or an uncaught exception never leaves
                // an Executed value from an earlier run.
                Result = ExecutorResult.NothingDone;
                // The first field is stripped only when there are at least two fields. For
                // example, ["C2", "B"] becomes ["B"], while ["B"] is passed on as it is.
                var command = new ListReadCommand(_sicsClient, data => OnNewResponse(data.Count > 1 ? data.Skip(1).ToList() : data), "C2")
                {
                    // Timeout of 100 seconds.
                    TimeoutMs = 100000
                };

                await command.ExecuteAsync(cancellationToken, true, false);
                // Reached only when the command completed without throwing.
                Result = ExecutorResult.Executed;
            }
            catch (CommandFailedException exception) when (exception.Response.Data[0] == "I")
            {
                // Only a failure whose first answer field is "I" is caught; every other
                // CommandFailedException propagates.
                TypeOfError = EErrorType.InstrumentBusy;
                Result = ExecutorResult.Failed;
            }
        }

        /// <summary>
        /// Sends M19 and expects three fields: the value second and the unit third. Any failure but
        /// a lost connection returns null, including cancellation, so callers must check for null;
        /// a ConnectorException is passed on.
        /// </summary>
        public async Task<Weight> GetAdjustmentWeightAsync(CancellationToken cancellationToken)
        {
            try
            {
                var command = new SingleReadCommand<Weight>(
                    _sicsClient,
                    response =>
                    {
                        // Field 0 is never read; only the value and the unit fields are used.
                        if (response.Count != 3)
                        {
                            throw new ResponseParsingException();
                        }

                        // NumberStyles.Any with the invariant culture accepts a sign, surrounding
                        // whitespace and thousands separators, and reads '.' as the decimal point.
                        // For example, "100.000" parses to 100.000m.
                        return new Weight(decimal.Parse(response[1], NumberStyles.Any, CultureInfo.InvariantCulture), response[2].ToUnit());
                    },
                    "M19");
                return await command.ExecuteAsync(cancellationToken, true);
            }
            catch (Exception e) when (!(e is Connector.ConnectorException))
            {
                return null;
            }
        }
    }
}
