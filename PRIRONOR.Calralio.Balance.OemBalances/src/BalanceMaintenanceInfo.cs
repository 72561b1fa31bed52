/*
 * Reads and writes service maintenance details on the balance through the SICS client, overriding
 * the base maintenance info. The technician name comes from a single "XM1003" string read. The
 * provider address is an eight-slot array filled from the rows of an "XM1014" list read. Writing
 * the address sends one "XM1014" status command per line. Read failures are swallowed, so callers
 * get an empty name or a partly filled address instead of an exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.OemBalances
{
    public class BalanceMaintenanceInfo : Sics.Balance.BalanceMaintenanceInfo
    {
        private readonly ISicsClient _sicsClient;

        public BalanceMaintenanceInfo(ISicsClient sicsClient)
            : base(sicsClient)
        {
            _sicsClient = sicsClient;
        }

        public override async Task<string> GetServiceTechnicianName(CancellationToken cancellationToken)
        {
            try
            {
                return await new SingleStringReadCommand(_sicsClient, "XM1003").ExecuteAsync(cancellationToken);
            }
            catch (Exception)
            {
            }
            // Reached only when the read throws; any failure yields an empty string.
            return "";
        }

        public override async Task<string[]> GetServiceProviderAddress(CancellationToken cancellationToken)
        {
            // Eight slots; slots the balance does not report stay null.
            var address = new string[8];
            try
            {
                await new ListReadCommand(_sicsClient, data =>
                {
                    if (data.Count != 3)
                    {
                        throw new ResponseParsingException();
                    }
                    // Each row must have three fields: the second is the slot index and the third
                    // is the text, so a row with "2" in the second field fills address[2]. A bad
                    // index or a non-numeric field throws, and the outer catch then returns the
                    // slots filled so far.
                    address[int.Parse(data[1])] = data[2];
                }, "XM1014").ExecuteAsync(cancellationToken);
            }
            catch (Exception)
            {
            }
            return address;
        }

        public override async Task SetServiceProviderAddress(string[] address, CancellationToken cancellationToken)
        {
            var i = 0;
            foreach (var line in address)
            {
                // Line k is sent with index k, mirroring the read format. Errors here are not
                // caught and reach the caller.
                await new StatusCommand(_sicsClient, "XM1014").AddArgument(i).AddArgument(line).ExecuteAsync(cancellationToken);
                ++i;
            }
        }
    }
}
