/*
 * Performs the user-side external sensitivity adjustment over a SICS client: Execute marks the
 * adjustment busy and running, runs a subclass hook, then sends the subclass's command. Failed
 * commands are mapped to an error type and result, or rethrown as an argument exception. Responses
 * received while running update whether the test weight is on the pan, and
 * GetAdjustmentWeightAsync reads the adjustment weight separately through the same client.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser
{
    public abstract class ExternalUserSensitivityBaseAdjustment : UserSensitivityAdjustmentBase, IOemExtUserSensitivityBaseAdjustment
    {
        readonly ISicsClient _sicsClient;

        public ExternalUserSensitivityBaseAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
        {
            _sicsClient = sicsClient;
        }

        protected virtual Task PerformAdditionalTasksBeforeStartingAdjustment(CancellationToken cancellationToken)
        {
            //do nothing by default
            return Task.FromResult(0);
        }

        public override async Task Execute(CancellationToken cancellationToken)
        {
            try
            {
                // Busy and Running are set before the hook and command, so observers see the
                // adjustment as started even while the additional tasks run.
                Result = PRIRONOR.Calralio.ExecutorResult.Busy;
                State = SensitivityAdjustmentState.Running;

                await PerformAdditionalTasksBeforeStartingAdjustment(cancellationToken);

                var command = GetSicsCommand();
                await command.ExecuteAsync(cancellationToken);

                Result = ExecutorResult.Done;
            }
            catch (CommandFailedException e)
            {
                // Either a first response field of "I" or a failure message of "0" is reported as
                // NotInURange with ActionNeeded; any other failure is replaced by an
                // ArgumentOutOfRangeException without the original as inner exception.
                if (e.Response.Data[0] == "I" || e.Message == "0")
                {
                    //Can’t change to U – service mode
                    TypeOfError = EErrorType.NotInURange;
                    Result = ExecutorResult.ActionNeeded;
                }
                else
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // Exactly one field is expected; anything else is a parsing error.
            if (data.Count != 1)
                throw new ResponseParsingException();

            // These two status values carry no weight and are ignored without changing the state.
            if (data[0] == "B" || data[0] == "A")
                return;

            // The weight text is parsed with the invariant culture, so a '.' decimal separator is
            // expected regardless of the user's locale.
            var weight = Weight.FromString(data[0], CultureInfo.InvariantCulture);

            // A gram value of exactly zero means no test weight; any non-zero value, negative
            // included, counts as present.
            State = weight.Gram == decimal.Zero
                ? SensitivityAdjustmentState.TestWeightNotPresent
                : SensitivityAdjustmentState.TestWeightPresent;
        }

        public override bool HasResult => false;

        protected abstract SicsCommand GetSicsCommand();

        /// <summary>
        /// Returns null instead of throwing on any failure, including parsing errors and
        /// cancellation.
        /// </summary>
        public async Task<Weight> GetAdjustmentWeightAsync(CancellationToken cancellationToken)
        {
            try
            {
                //get the adjustment weight 
                var command = new SingleReadCommand<Weight>(_sicsClient, data =>
                {
                    // The reply must have three fields: the second is parsed as an
                    // invariant-culture number and the third is converted to a unit.
                    if (data.Count != 3)
                        throw new ResponseParsingException();

                    return (new Weight(decimal.Parse(data[1], NumberStyles.Any, CultureInfo.InvariantCulture), UnitMethods.ToUnit(data[2])));
                }, "M19");
                
                var weight = await command.ExecuteAsync(cancellationToken);

                return weight;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
