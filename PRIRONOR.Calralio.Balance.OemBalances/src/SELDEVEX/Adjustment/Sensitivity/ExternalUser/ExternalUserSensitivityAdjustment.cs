/*
 * Runs an external-user sensitivity adjustment by sending "C2" as a list read with a long timeout.
 * Each response line is parsed by OnNewResponse. A line starting with "A" sets Result to OK. A
 * six-field line either carries a result string or a deviation that sets State.
 * GetAdjustmentWeightAsync reads the adjustment weight with "M19" and turns any failure into null.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Sensitivity.ExternalUser
{
    public class ExternalUserSensitivityAdjustment : UserSensitivityAdjustmentBase, IExtUserSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public ExternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
             : base(balance, balanceModeManager)
        {
            _sicsClient = sicsClient;
        }

        /// <summary>
        /// Lines that neither start with "A" nor have six fields are ignored. When the third field
        /// is "C", the sixth field is stored as ResultString. Otherwise the sixth field is a
        /// deviation: blank gives Unit_Count_Old_NA, exactly 0 g gives Gode, and any other value,
        /// such as 0.2 g, gives Annullert.
        /// </summary>
        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data[0] == "A")
            {
                Result = ExecutorResult.OK;
            }
            else if (data.Count == 6)
            {
                if (data[2] == "C")
                {
                    ResultString = data[5];
                }
                else
                {
                    // A blank or whitespace-only field becomes null without being parsed. Other
                    // text is parsed with the invariant culture.
                    var deviation = data[5].Trim().Length == 0 ? null : Weight.FromString(data[5], CultureInfo.InvariantCulture);

                    if (deviation == null)
                    {
                        State = SensitivityAdjustmentState.Unit_Count_Old_NA;
                    }
                    else
                    {
                        State = deviation.Gram == 0 ? SensitivityAdjustmentState.Gode : SensitivityAdjustmentState.Annullert;
                    }
                }
            }
        }

        public override bool HasResult => false;

        /// <summary>
        /// The balance runs the adjustment with its adjustment weight (M19) and ends with "A"; the steps are read
        /// in OnNewResponse.
        /// </summary>
        public override Task Execute(CancellationToken cancellationToken)
        {
            // TimeoutMs is in milliseconds, so the command waits up to 100 seconds.
            return new ListReadCommand(_sicsClient, OnNewResponse, "C2") { TimeoutMs = 100000 }.ExecuteAsync(cancellationToken);
        }

        public async Task<Weight> GetAdjustmentWeightAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The reply must have exactly three fields. The second is parsed as an
                // invariant-culture number and the third is read as the unit; any other count
                // throws ResponseParsingException.
                var command = new SingleReadCommand<Weight>(_sicsClient, data =>
                {
                    if (data.Count != 3)
                        throw new ResponseParsingException();

                    return new Weight(decimal.Parse(data[1], NumberStyles.Any, CultureInfo.InvariantCulture),
                        UnitMethods.ToUnit(data[2]));
                }, "M19");

                return await command.ExecuteAsync(cancellationToken, true);
            }
            catch (Exception)
            {
                // Every exception, including cancellation and parse errors, ends up here, so
                // callers must treat null as meaning the weight is unavailable.
                return null;
            }
        }
    }
}
