using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt
{
    /// <summary>
    ///     Some balances which use SICS have trouble with constant read of SI command.
    ///     Weight provider is new version of weight provider for Tigris balances
    ///     to fix error about read null value for weight.
    /// </summary>
    public class WeightProvider : Sics.Balance.WeightProvider
    {
        private readonly ISicsClient _sicsClient;

        public WeightProvider(ISicsClient sicsClient) : base(sicsClient)
        {
            _sicsClient = sicsClient;
        }

        public override async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            // The parameterless read goes through GetCurrentSiWeight with a fixed 500 ms timeout,
            // not the base provider's read.
            return await GetCurrentSiWeight(cancellationToken, 500);
        }

        public override Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken, int timeout)
        {
            // Sends SI and accepts replies headed "S" or "I4"; the caller-supplied timeout applies
            // to this one command.
            return new WeightCommand(_sicsClient, "SI", new[] { "S", "I4" }) { TimeoutMs = timeout }
                .ReadWeight(cancellationToken);
        }

        /// <summary>
        /// Exposes the base provider's parameterless read, which the override above otherwise hides
        /// from callers of this type.
        /// </summary>
        public async Task<IWeightSample> GetCurrentSiuWeight(CancellationToken cancellationToken)
        {
            return await base.GetCurrentWeight(cancellationToken);
        }
    }
}
