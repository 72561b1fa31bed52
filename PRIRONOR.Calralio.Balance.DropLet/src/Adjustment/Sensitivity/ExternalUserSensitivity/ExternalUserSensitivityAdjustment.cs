using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DropLet.Adjustment.Sensitivity.ExternalUserSensitivity
{
    /// <summary>
    /// The user sensitivity adjustment of the droplet balance with its external adjustment weight ("M19") on the pan:
    /// the balance adjusts itself ("C2") in user mode.
    /// </summary>
    public class ExternalUserSensitivityAdjustment : UserSensitivityAdjustmentBase, IExtUserSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public ExternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
            : base(balance, balanceModeManager)
        {
            _sicsClient = sicsClient ?? throw new ArgumentNullException(nameof(sicsClient));
        }

        /// <summary>
        /// The balance reports no correction value.
        /// </summary>
        public override bool HasResult => false;

        /// <summary>
        /// "C2" answers "B" while the balance adjusts and "A" when it is done; a balance that cannot adjust (no weight
        /// or the wrong one on the pan) answers "I": the adjustment then ends failed.
        /// </summary>
        public override async Task Execute(CancellationToken cancellationToken)
        {
            Result = ExecutorResult.Undefined;
            TypeOfError = EErrorType.None;
            try
            {
                await new ListReadCommand(_sicsClient, data => { }, "C2") { TimeoutMs = 100000 }.ExecuteAsync(cancellationToken);
                Result = ExecutorResult.Ok;
            }
            catch (CommandFailedException)
            {
                TypeOfError = EErrorType.Failed;
                Result = ExecutorResult.Error;
            }
        }

        /// <summary>
        /// "M19" answers the adjustment weight: value and unit.
        /// </summary>
        public Task<Weight> GetAdjustmentWeightAsync(CancellationToken cancellationToken)
        {
            return new SingleReadCommand<Weight>(_sicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }

                return new Weight(decimal.Parse(data[1], NumberStyles.Float, CultureInfo.InvariantCulture), data[2].ToUnit());
            }, "M19").ExecuteAsync(cancellationToken);
        }
    }
}
