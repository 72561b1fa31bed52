/*
 * Reads and writes a multi-line address kept on the balance under the command code XM1014, through
 * the SICS client that is also handed to the base class. Reading fills a fixed eight-slot array
 * from an indexed list response. Writing sends one numbered command per line.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE
{
    public class BalanceMaintenanceInfo : Sics.Balance.BalanceMaintenanceInfo
    {
        private readonly ISicsClient _sicsClient;

        public BalanceMaintenanceInfo(ISicsClient sicsClient) : base(sicsClient)
        {
            _sicsClient = sicsClient;
        }

        public override async Task<string[]> GetServiceProviderAddress(CancellationToken cancellationToken)
        {
            var address = new string[8];
            // If the balance raises SyntaxErrorException, the array is returned as filled so far,
            // and any unfilled slots stay null.
            try
            {
                await new ListReadCommand(_sicsClient, 
                    data =>
                    {
                        if (data.Count != 3)
                        {
                            throw new ResponseParsingException();
                        }
                        // Field 1 picks the slot and field 2 is its text, so a slot outside 0–7
                        // throws.
                        address[int.Parse(data[1])] = data[2];
                    }, "XM1014").ExecuteAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
            }


            return address;
        }

        public override async Task SetServiceProviderAddress(string[] address, CancellationToken cancellationToken)
        {
            int index = 0;
            foreach (var line in address)
            {
                await new StatusCommand(_sicsClient, "XM1014")
                    .AddArgument(index)
                    .AddArgument(line)
                    .ExecuteAsync(cancellationToken);
                index++;
            }
        }
    }
}
