/*
 * Runs a linearity adjustment on a TORDEVIO balance over SICS in two phases. First it makes sure
 * the balance is in MANUFACTURED mode and zeroes it. Then it sends XP0620 and the long-running
 * XP0632 list command. State is updated before each step so observers can follow progress.
 * ExecutorResult records the outcome: failures in the first phase are always rethrown, while two
 * known error replies in the second phase are recorded without throwing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances.TORDEVIO.Adjustment.Linearity
{
    public class LinearityAdjustment : LinearityBaseAdjustment, PRIRONOR.Calralio.Balance.OemBalances.Adjustment.Linearity.ILinearityAdjustment
    {
        /// <summary>
        /// Its gram value is sent as the second argument of XP0632, so set it before calling
        /// Execute.
        /// </summary>
        public Weight ReferenceWeight { get; set; }

        public LinearityAdjustment(ISicsClient sicsClient, IBalance balance) : base(sicsClient, balance) { }

        public override async Task Execute(LinearityMethod linearityMethod, CancellationToken cancellationToken)
        {
            // Clears the previous run's test weight and result, so a run that fails early reports
            // UNKNOWN rather than a stale value.
            TestWeight = Weight.Zero;
            ExecutorResult = PRIRONOR.Calralio.ExecutorResult.UNKNOWN;
            int automaticMethod;

            // Maps the method to the numeric XP0632 argument: SEVEN_CHANGELOAD sends 2 and
            // SIXTEEN_CHANGELOAD sends 5. Any other value throws before the balance is touched.
            switch (linearityMethod)
            {
                case LinearityMethod.SEVEN_CHANGELOAD:
                    automaticMethod = 2;
                    break;
                case LinearityMethod.SIXTEEN_CHANGELOAD:
                    automaticMethod = 5;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("linearityMethod", linearityMethod, null);
            }

            try
            {
                // Changes the mode only when needed, which skips an extra mode switch on a balance
                // that is already in MANUFACTURED mode.
                if (await Balance.GetBalanceModeAsync(cancellationToken) != BalanceMode.MANUFACTURED)
                {
                    State = LinearityState.SETTINGS_MODE_BEFORE_ADJUSTMENT;
                    await Balance.SetBalanceModeAsync(BalanceMode.MANUFACTURED, cancellationToken, true);
                }
                State = LinearityState.ZEROING_BEFORE_ADJUSTMENT;
                await Balance.SetBalanceToZeroAsync(cancellationToken);
            }
            catch (ConnectorException)
            {
                // Connection failures are rethrown with ExecutorResult still UNKNOWN.
                throw;
            }
            catch (TimeoutException)
            {
                ExecutorResult = PRIRONOR.Calralio.ExecutorResult.BALANCE_NOT_STABLE;
                throw;
            }
            catch (Exception)
            {
                ExecutorResult = PRIRONOR.Calralio.ExecutorResult.ERROR;
                throw;
            }

            try
            {
                State = LinearityState.INITIALIZATION;
                // The reply to this command is not parsed; only a failure would interrupt the
                // sequence.
                await new StatusCommand(SicsClient, "XP0620").AddArgument(0).ExecuteAsync(cancellationToken, parseResponse: false);
                // Intermediate reply lines are passed to OnNewResponse, and the 200000 ms timeout
                // allows for the balance's long load-change sequence.
                await new ListReadCommand(SicsClient, OnNewResponse, "XP0632") { TimeoutMs = 200000 }
                .AddArgument(automaticMethod).AddArgument(ReferenceWeight.Gram).ExecuteAsync(cancellationToken, parseResponse: false);
                ExecutorResult = PRIRONOR.Calralio.ExecutorResult.SUCCESS;
            }
            catch (CommandFailedException commandFailedException)
            {
                // A reply of exactly "E","0" is recorded as BALANCE_NOT_STABLE and "E","1" as
                // ERROR, and neither is rethrown. Any other reply, for example "E","2" or three
                // fields, sets FAILED_RANGE and rethrows.
                if (commandFailedException.Response.Data.Count == 2 && commandFailedException.Response.Data[0] == "E" && commandFailedException.Response.Data[1] == "0")
                    ExecutorResult = PRIRONOR.Calralio.ExecutorResult.BALANCE_NOT_STABLE;
                else if (commandFailedException.Response.Data.Count == 2 && commandFailedException.Response.Data[0] == "E" && commandFailedException.Response.Data[1] == "1")
                    ExecutorResult = PRIRONOR.Calralio.ExecutorResult.ERROR;
                else
                {
                    ExecutorResult = PRIRONOR.Calralio.ExecutorResult.FAILED_RANGE;
                    throw;
                }
            }
        }
    }
}
