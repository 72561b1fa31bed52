/*
 * Runs a user sensitivity adjustment with the internal weight by sending "C3" as a status command
 * with a 100-second timeout. State is set to Adjusting before the command goes out. Result ends as
 * Executed, or as Failed with InstrumentBusy on an "I" answer. Any other failure answer is turned
 * into ArgumentOutOfRangeException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Sensitivity.InternalUserSensitivity
{
    public class InternalUserSensitivityAdjustment : UserSensitivityAdjustmentBase, IIntUserSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public InternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
        {
            _sicsClient = sicsClient;
        }

        public override async Task Execute(CancellationToken cancellationToken)
        {
            try
            {
                Result = ExecutorResult.NothingDone;
                // Set before sending, so observers see Adjusting during the whole wait; this
                // method never moves State on afterwards.
                State = SensitivityAdjustmentState.Adjusting;

                var command = new StatusCommand(_sicsClient, "C3")
                {
                    TimeoutMs = 100000
                };

                await command.ExecuteAsync(cancellationToken, true, false);
                Result = ExecutorResult.Executed;
            }
            catch (CommandFailedException exception)
            {
                if (exception.Response.Data[0] == "I")
                {
                    TypeOfError = EErrorType.InstrumentBusy;
                    Result = ExecutorResult.Failed;
                }
                else
                {
                    // The original CommandFailedException and its response are not passed on with
                    // this exception.
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        public override bool HasResult => false;

        /// <summary>
        /// Along with HasResult, tells callers there is neither a result nor measurements to show.
        /// </summary>
        public override bool ShowMeasurements => false;
    }
}
