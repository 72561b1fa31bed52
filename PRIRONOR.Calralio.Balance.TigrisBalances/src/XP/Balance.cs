/*
 * Turns failures of the inherited inclination-state query into state values rather than
 * exceptions: syntax errors and unmatched exceptions yield Busy, and a matching command-failure
 * message yields Half.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP
{
    public class Balance : TigrisBalances.Balance
    {
        public Balance(
            ISicsClient sicsClient,
            IBalanceModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier,
            IBuiltInWeights builtInWeights,
            ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        { }

        public override async Task<InclinationState> GetInclinationState(CancellationToken cancellationToken)
        {
            try
            {
                return await base.GetInclinationState(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                return InclinationState.Busy;
            }
            catch (Exception ex)
            {
                // Matches the start of the message text, so a failure with other wording falls
                // through to Busy.
                if (ex.Message.StartsWith("Command failed with status I"))
                    return InclinationState.Half;
            }

            // Reached only when the prefix check fails; a cancellation exception also ends here
            // instead of being rethrown.
            return InclinationState.Busy;
        }
    }
}
