/*
 * Runs a sensitivity adjustment with the balance's own adjustment weight through one SICS list
 * command and reads progress from each response line. Separately, it can query that weight with a
 * single M19 read. A line starting with "A" marks the result Completed. Among six-field lines, a
 * "C" in the third field copies the sixth field into ResultString, and any other third field sets
 * the final State from the sixth field. All other lines are ignored, and HasResult is always
 * false.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalUser
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
    using PRIRONOR.Calralio.Balance.OemBalances.Adjustment.Sensitivity.ExternalUser;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Sics;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;

    public class ExternalUserSensitivityAdjustment : UserSensitivityAdjustmentBase, IExternalUserSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public ExternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
            : base(balance, balanceModeManager)
        {
            _sicsClient = sicsClient;
        }

        public override async Task Execute(CancellationToken cancellationToken)
        {
            await this.ExternalAdjustmentExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// The balance runs the adjustment with its adjustment weight (M19) and ends with "A"; the steps are read
        /// in OnNewResponse.
        /// </summary>
        private Task ExternalAdjustmentExecuteAsync(CancellationToken cancellationToken)
        {
            return new ListReadCommand(_sicsClient, OnNewResponse, "C2") { TimeoutMs = 100000 }.ExecuteAsync(cancellationToken);
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data[0] == "A")
                Result = ExecutorResult.Completed;
            else
            {
                if (data.Count != 6)
                    return;

                if (data[2] == "C")
                    ResultString = data[5];
                else
                {
                    // A blank or whitespace-only field means the balance aborted. Otherwise the
                    // field is parsed with the invariant culture: exactly 0 g gives Failed, and
                    // any other weight gives SuccessfullyCompleted.
                    if (data[5].Trim().Length == 0)
                        State = SensitivityAdjustmentState.AbortedByBalance;
                    else
                    {
                        var weight = Weight.FromString(data[5], CultureInfo.InvariantCulture);
                        State = weight.Gram == 0M ? SensitivityAdjustmentState.Failed : SensitivityAdjustmentState.SuccessfullyCompleted;
                    }
                }
            }
        }

        public override bool HasResult => false;

        public async Task<Weight> GetAdjustmentWeightAsync(CancellationToken cancellationToken)
        {
            try
            {
                var command = new SingleReadCommand<Weight>(_sicsClient, data =>
                {
                    // The reply must have three fields. The value is parsed from the second field
                    // with the invariant culture and any number style, and the unit from the
                    // third.
                    if (data.Count != 3)
                        throw new ResponseParsingException();

                    return new Weight(decimal.Parse(data[1], NumberStyles.Any, CultureInfo.InvariantCulture), UnitMethods.ToUnit(data[2]));
                }, "M19", null);

                return await command.ExecuteAsync(cancellationToken, true);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
