/*
 * Weight provider that reads weight through SXI/SX and keeps the tare from the same reading. A
 * CommandFailedException with 10 data fields carries the values. The tare is stored as a side
 * effect and returned by GetCurrentTareWeight.
 */
namespace PRIRONOR.Calralio.Balance.IndustryBalances 
{
    using System.Threading;
    using System.Threading.Tasks;

    using Sics.Balance;

    using Sics;

    using Weighing;

    public class WeightProvider : Sics.Balance.WeightProvider, IIndustryBalancesWeightProvider
    {
        private ISicsClient _sicsClient;

        /// <summary>
        /// Stays null until the first 10-field reading, and afterwards holds the tare from the most
        /// recent one.
        /// </summary>
        private IWeightSample _tareWeight;

        public WeightProvider(ISicsClient sicsClient)
            : base(sicsClient)
        {
            _sicsClient = sicsClient;
        }

        public override async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken, int timeout)
        {
            return await GetCurrentSxiWeight(cancellationToken, timeout);
        }

        public override async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            // The overload without a timeout uses 5000 ms.
            return await GetCurrentSxiWeight(cancellationToken, 5000);
        }

        public IWeightSample GetCurrentTareWeight()
        {
            return _tareWeight;
        }

        private async Task<IWeightSample> GetCurrentSxiWeight(CancellationToken cancellationToken, int timeout)
        {
            try
            {
                var cmd = new SingleStringReadCommand(_sicsClient, "SXI", "SX") { TimeoutMs = timeout };
                await cmd.ExecuteAsync(cancellationToken);
            }
            catch (CommandFailedException ex)
            {
                if (ex.Response.Data.Count == 10)
                {
                    // The tare is taken from fields 0, 8 and 9, and the weight from fields 0, 5
                    // and 6. The tare is stored before the weight is parsed, so a parse error in
                    // the weight still leaves the new tare in place.
                    _tareWeight = WeightParser.Parse(new Response("", new[] { ex.Response.Data[0], ex.Response.Data[8], ex.Response.Data[9] }));

                    return WeightParser.Parse(new Response("", new[] { ex.Response.Data[0], ex.Response.Data[5], ex.Response.Data[6] }));
                }
                throw;
            }

            // A successful command gives an empty sample: null value, unknown load range, false
            // flag and undefined unit; the stored tare is left unchanged.
            return new WeightSample(null, LoadRange.Unknown, false, Unit.Undefined);
        }
    }
}
