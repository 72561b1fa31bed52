/*
 * Implements the service-maintenance calls for this balance family with SICS commands. The
 * service-provider address is read and written as indexed lines over XM1014. Setting the next
 * service date first makes sure the injected IBalance is in weighing mode, then writes XM1002 and
 * power-cycles the device with PWR 0 followed by PWR 1.
 */
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class BalanceMaintenanceInfo : Sics.Balance.BalanceMaintenanceInfo
    {
        private readonly ISicsClient _sicsClient;
        private IBalance _balance;
        public BalanceMaintenanceInfo(ISicsClient sicsClient, IBalance balance) : base(sicsClient)
        {
            _sicsClient = sicsClient;
            _balance = balance;
        }
        public override async Task<string[]> GetServiceProviderAddress(CancellationToken cancellationToken)
        {
            // Eight slots are filled from reply field 1, which gives the slot index. A slot never
            // reported stays null, and an index of 8 or more throws.
            var address = new string[8];
            await new ListReadCommand(_sicsClient, data =>
              {
                  if (data.Count != 3)
                  {
                      throw new ResponseParsingException();
                  }
                  address[int.Parse(data[1])] = data[2];
              }, "XM1014").ExecuteAsync(cancellationToken, responseTimeCheck: false);
            return address;
        }

        public override async Task SetNextServiceDate(DateTime date, CancellationToken cancellationToken)
        {
            var balanceMode = await _balance.GetBalanceModeAsync(cancellationToken);
            // Switches to weighing mode, waiting for an in-range weight, only when another mode is
            // active.
            if (balanceMode != BalanceMode.WeighingMode)
            {
                await _balance.SetBalanceModeAsync(BalanceMode.WeighingMode, cancellationToken, true);
            }
            await WriteDate("XM1002", date, cancellationToken);
            await new StatusCommand(_sicsClient, "PWR") { TimeoutMs = 5000 }
                .AddArgument(0)
                .ExecuteAsync(cancellationToken, responseTimeCheck: false);
            // The power-on command waits up to 20 s and accepts two extra responses besides the
            // normal one.
            await new StatusCommand(_sicsClient, "PWR", new[] { "I4", "SYNEREX" })
                { TimeoutMs = 20000, }
                .AddArgument(1)
                .ExecuteAsync(cancellationToken, responseTimeCheck: false);
        }

        public override async Task SetServiceProviderAddress(string[] address, CancellationToken cancellationToken)
        {
            // Sends one XM1014 per array element, with the element's position as its line index.
            int index = 0;
            foreach (string addr in address)
            {
                await new StatusCommand(_sicsClient, "XM1014")
                    .AddArgument(index)
                    .AddArgument(addr)
                    .ExecuteAsync(cancellationToken, responseTimeCheck: false);
                index += 1;
            }
        }

    }
}
