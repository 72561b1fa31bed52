/*
 * Reads and writes maintenance data on the balance through the SICS client: the last and next
 * service dates, the next battery change date, the technician name and the service provider
 * address lines. Each call builds one command with a fixed command id and runs it, so nothing is
 * cached. All three dates go through ReadDate and WriteDate, which use the same day, month, year
 * field order, so a written date reads back unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class BalanceMaintenanceInfo : IBalanceMaintenanceInfo
    {
        private readonly ISicsClient _sicsClient;

        public BalanceMaintenanceInfo(ISicsClient sicsClient)
        {
            // The client is the only state and every command needs it, so a null is rejected at
            // construction.
            if (sicsClient == null)
            {
                throw new ArgumentNullException(nameof(sicsClient));
            }

            _sicsClient = sicsClient;
        }

        public virtual Task<DateTime?> GetLastServiceDate(CancellationToken cancellationToken)
        {
            return ReadDate("XM1001", cancellationToken);
        }

        public virtual Task SetLastServiceDate(DateTime date, CancellationToken cancellationToken)
        {
            return WriteDate("XM1001", date, cancellationToken);
        }

        public virtual Task<DateTime?> GetNextServiceDate(CancellationToken cancellationToken)
        {
            return ReadDate("XM1002", cancellationToken);
        }

        public virtual Task SetNextServiceDate(DateTime date, CancellationToken cancellationToken)
        {
            return WriteDate("XM1002", date, cancellationToken);
        }

        public virtual Task<DateTime?> GetNextBatteryChangeDate(CancellationToken cancellationToken)
        {
            return ReadDate("XM1000", cancellationToken);
        }

        public virtual Task SetNextBatteryChangeDate(DateTime date, CancellationToken cancellationToken)
        {
            return WriteDate("XM1000", date, cancellationToken);
        }

        public virtual async Task<string> GetServiceTechnicianName(CancellationToken cancellationToken)
        {
            return await new SingleStringReadCommand(_sicsClient, "XM1003").ExecuteAsync(cancellationToken);
        }

        public async Task SetServiceTechnicianName(string name, CancellationToken cancellationToken)
        {
            await new StatusCommand(_sicsClient, "XM1003").AddArgument(name).ExecuteAsync(cancellationToken);
        }

        public virtual async Task<string[]> GetServiceProviderAddress(CancellationToken cancellationToken)
        {
            // The address has a fixed eight slots. Each response line carries the slot index in
            // field 1 and its text in field 2. A slot the balance never reports stays null. An
            // index outside 0 to 7 throws from the array, and a non-numeric index throws
            // FormatException.
            string[] address = new string[8];

            await new ListReadCommand(_sicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }

                address[int.Parse(data[1])] = data[2];
            }, "XM1015").ExecuteAsync(cancellationToken);

            return address;
        }

        public virtual async Task SetServiceProviderAddress(string[] address, CancellationToken cancellationToken)
        {
            int index = 0;

            // Sends one write per line, in array order with indexes from 0, and awaits each before
            // the next, so a failure leaves earlier lines written and later ones unsent.
            foreach (string line in address)
            {
                await new StatusCommand(_sicsClient, "XM1015").AddArgument(index).AddArgument(line).ExecuteAsync(cancellationToken);

                ++index;
            }
        }

        protected Task<DateTime?> ReadDate(string commandId, CancellationToken cancellationToken)
        {
            return new SingleReadCommand<DateTime?>(_sicsClient, data =>
            {
                // Expects field 0 followed by day, month and year in fields 1 to 3. Any other
                // field count is a protocol error.
                if (data.Count != 4)
                {
                    throw new ResponseParsingException();
                }

                // Bad numbers or impossible dates become null instead of an exception, e.g. day 31
                // with month 2 makes the DateTime constructor throw and the method returns null.
                try
                {
                    return new DateTime(int.Parse(data[3]), int.Parse(data[2]), int.Parse(data[1]));
                }
                catch (Exception)
                {
                    return null;
                }
            }, commandId).ExecuteAsync(cancellationToken);
        }

        protected Task WriteDate(string commandId, DateTime date, CancellationToken cancellationToken)
        {
            // Sends day, month, year in the order ReadDate parses them. The time of day is
            // dropped.
            return new StatusCommand(_sicsClient, commandId).AddArgument(date.Day).AddArgument(date.Month).AddArgument(date.Year)
                .ExecuteAsync(cancellationToken);
        }
    }
}
