/*
 * Reads the current weight through the injected ISicsClient, overriding the base provider's weight
 * read with a fixed "SI" command and a 500 ms timeout.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO
{
    public class WeightProvider : Sics.Balance.WeightProvider
    {
        private ISicsClient _sicsClient;

        public WeightProvider(ISicsClient sicsClient) : base(sicsClient)
        {
            // Keeps the same client that was handed to the base constructor; every weight read
            // uses it.
            _sicsClient = sicsClient;
        }

        public override Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            // Each call builds a fresh command, so no state carries over between reads.
            var weightCommand = new WeightCommand(_sicsClient, "SI", new[] { "S", "I4" }) { TimeoutMs = 500 };
            return weightCommand.ReadWeight(cancellationToken);
        }
    }
}
