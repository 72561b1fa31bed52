/*
 * Overrides the maintenance-info exchanges that use the XM1014 and XM1002 commands, keeping its
 * own reference to the SICS client that is also given to the base. The service-provider address is
 * read as one indexed list reply and written back with one command per line.
 */
namespace PRIRONOR.Calralio.Balance.DropLet
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Sics;
    using PRIRONOR.Calralio.Sics.Balance;

    public class BalanceMaintenanceInfo : Sics.Balance.BalanceMaintenanceInfo
    {
        private readonly ISicsClient _sicsClient;

        public BalanceMaintenanceInfo(ISicsClient sicsClient)
            : base(sicsClient)
        {
            _sicsClient = sicsClient;
        }
        
        public override async Task<string[]> GetServiceProviderAddress(CancellationToken cancellationToken)
        {
            // Fixed to eight slots. Each reply line carries its slot index in field 1 and its text
            // in field 2, so fields "3" and "Main St" fill address[3]. Slots with no reply line
            // stay null, and an index outside 0 to 7 throws.
            String[] address = new string[8];
            await new ListReadCommand(
                _sicsClient,
                (IReadOnlyList<String> data) =>
                {
                    if (data.Count != 3)
                    {
                        throw new ResponseParsingException();
                    }

                    address[Int32.Parse(data[1])] = data[2];
                },
                "XM1014").ExecuteAsync(cancellationToken);
            return address;
        }

        public override async Task SetNextServiceDate(DateTime date, CancellationToken cancellationToken)
        {
            await this.WriteDate("XM1002", date, cancellationToken);
        }
        
        public override async Task SetServiceProviderAddress(String[] address, CancellationToken cancellationToken)
        {
            // Lines are written in array order, each awaited before the next, with i as the slot
            // index starting at 0.
            int i = 0;
            foreach (string line in address)
            {
                await new StatusCommand(_sicsClient, "XM1014").AddArgument(i).AddArgument(line).ExecuteAsync(cancellationToken);
                i++;
            }
        }
    }
}
