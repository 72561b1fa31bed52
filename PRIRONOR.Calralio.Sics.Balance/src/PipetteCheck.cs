/*
 * Reads and sets a tolerance percentage through the LH01 command, where a value of 1 in field 1
 * selects the tolerance entry. Reading runs a list command and keeps the value from the last
 * matching line in a field, which GetTolerancePercentAsync then returns.
 */
using PRIRONOR.Calralio.Balance;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class PipetteCheck : IPipetteCheck, ISharedExtension
    {
        private readonly ISicsClient _sicsClient;
        /// <summary>
        /// Kept between calls: if no matching line arrives, GetTolerancePercentAsync returns the
        /// previous value, or 0 before the first successful read.
        /// </summary>
        private int _tolerance;

        public PipetteCheck(ISicsClient sicsClient)
        {
            _sicsClient = sicsClient;
        }

        public async Task<int> GetTolerancePercentAsync(CancellationToken cancellationToken)
        {
            await new ListReadCommand(_sicsClient, ProcessNewItem, "LH01").ExecuteAsync(cancellationToken);
            return _tolerance;
        }

        public Task SetTolerancePercentAsync(int tolerance, CancellationToken cancellationToken)
        {
            // The first argument 1 selects the same entry that ProcessNewItem picks out by field
            // 1.
            return new StatusCommand(_sicsClient, "LH01")
                .AddArgument(1)
                .AddArgument(tolerance)
                .ExecuteAsync(cancellationToken);
        }

        private void ProcessNewItem(System.Collections.Generic.IReadOnlyList<string> data)
        {
            // Only three-field lines whose field 1 is "1" are used; if several match, the later
            // ones overwrite the earlier ones.
            if (data.Count == 3 && data[1] == "1")
            {
                _tolerance = int.Parse(data[2]);
            }
        }
    }
}
