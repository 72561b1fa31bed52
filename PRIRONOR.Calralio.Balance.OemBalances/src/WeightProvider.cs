/*
 * Overrides how the current weight is read over the shared SICS client, and adds a variant whose
 * timeout and accepted response codes the caller chooses.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.OemBalances
{
    public class WeightProvider : Sics.Balance.WeightProvider, IWeightProvider, Weighing.IWeightProvider
    {
        public WeightProvider(Sics.ISicsClient sicsClient) 
            : base(sicsClient)
        {
        }

        public override Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            // Sends "SI", accepts only "S" or "I4" responses and waits at most 500 ms.
            return new Sics.Balance.WeightCommand(SicsClient, "SI", new[] { "S", "I4" }) { TimeoutMs = 500 }.ReadWeight(cancellationToken);
        }

        public Task<IWeightSample> GetCurrentSiWeight(CancellationToken cancellationToken, int timeout, IEnumerable<string> responseCodes = null)
        {
            // responseCodes defaults to null and is passed unchanged to the command.
            return new Sics.Balance.WeightCommand(SicsClient, "SI", responseCodes) { TimeoutMs = timeout }.ReadWeight(cancellationToken);
        }
    }
}
