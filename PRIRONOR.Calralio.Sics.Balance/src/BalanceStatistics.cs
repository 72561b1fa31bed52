/*
 * Reads and resets the balance's usage counters and timers: total load weighed, weighings,
 * operating hours, hours since service, backlight hours, application activations, key presses,
 * built-in weight movements and power-up time. Each getter sends one read command and parses its
 * response fields, so nothing is cached. Each reset sends a write to the same command id, with 0
 * as the argument in most cases. Power-up time can be read but has no reset.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class BalanceStatistics : IBalanceStatistics
    {
        public BalanceStatistics(ISicsClient sicsClient)
        {
            // Unlike BalanceMaintenanceInfo, the client is not checked for null here.
            SicsClient = sicsClient;
        }

        protected ISicsClient SicsClient { get; }

        public Task<string> GetTotalLoadWeighedAsync(CancellationToken cancellationToken)
        {
            return new SingleReadCommand<string>(SicsClient, data =>
            {
                // Expects three fields and joins fields 1 and 2 with one space, returning the
                // result as text without parsing it as a number.
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }
                return $"{data[1]} {data[2]}";
            }, "XM1019").ExecuteAsync(cancellationToken);
        }

        public Task ResetTotalLoadWeighedAsync(CancellationToken cancellationToken)
        {
            // Reset means writing 0 to the same command id that is read. The same pattern applies
            // to every reset in this class except application activations.
            return new StatusCommand(SicsClient, "XM1019").AddArgument(0).ExecuteAsync(cancellationToken);
        }

        public Task<string> GetTotalNumberOfWeighingsAsync(CancellationToken cancellationToken)
        {
            // Returned as the raw string from the response, not parsed as a number. The same holds
            // for key presses and weight movements below.
            return new SingleStringReadCommand(SicsClient, "XM1020").ExecuteAsync(cancellationToken);
        }

        public Task ResetTotalNumberOfWeighingsAsync(CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XM1020").AddArgument(0).ExecuteAsync(cancellationToken);
        }

        public Task<OperatingHours> GetOperatingHoursAsync(CancellationToken cancellationToken)
        {
            return new SingleReadCommand<OperatingHours>(SicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }
                // Days come from field 1 and hours from field 2. A non-integer field throws
                // FormatException instead of ResponseParsingException.
                return new OperatingHours { Days = int.Parse(data[1]), Hours = int.Parse(data[2])};
            }, "XM1018").ExecuteAsync(cancellationToken);
        }

        public Task ResetOperatingHoursAsync(CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XM1018").AddArgument(0).ExecuteAsync(cancellationToken);
        }

        public Task<string> GetOperatingHoursSinceLastServiceAsync(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(SicsClient, "XM1031").ExecuteAsync(cancellationToken);
        }

        public Task ResetOperatingHoursSinceLastServiceAsync(CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XM1031").AddArgument(0).ExecuteAsync(cancellationToken);
        }

        public Task<OperatingHours> GetBacklightOperatingHoursAsync(CancellationToken cancellationToken)
        {
            return new SingleReadCommand<OperatingHours>(SicsClient, data =>
            {
                if (data.Count != 3 )
                {
                    throw new ResponseParsingException();
                }
                // Same layout and parsing as total operating hours, read from a different command
                // id.
                return new OperatingHours { Days = int.Parse(data[1]), Hours = int.Parse(data[2]) };
            }, "XM1021").ExecuteAsync(cancellationToken);
        }

        public Task ResetBacklightOperatingHoursAsync(CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XM1021").AddArgument(0).ExecuteAsync(cancellationToken);
        }

        public Task<Duration> GetPowerUpTimeAsync(CancellationToken cancellationToken)
        {
            return new SingleReadCommand<Duration>(SicsClient, data =>
            {
                // Needs exactly five fields: days, hours, minutes and seconds follow field 0. Any
                // other count is rejected.
                if (data.Count != 5)
                {
                    throw new ResponseParsingException();
                }
                return new Duration { Days = int.Parse(data[1]), Hours = int.Parse(data[2]), Minutes = int.Parse(data[3]), Seconds = int.Parse(data[4])};
            }, "I51").ExecuteAsync(cancellationToken);
        }

        public async Task<System.Collections.Generic.IEnumerable<ApplicationActivationCounter>> GetApplicationActivationsAsync(CancellationToken cancellationToken)
        {
            // Only field 0 of the last response line is kept. After the list is read it must be
            // "A", or the response counts as incomplete. An empty list leaves it null, which also
            // throws.
            string lastDataZeroIndex = null;
            var counters = new System.Collections.Generic.List<ApplicationActivationCounter>();

            await new ListReadCommand(SicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }

                lastDataZeroIndex = data[0];
                // Field 1 is an application id turned into an application by Converter, and field
                // 2 is its activation count. Each valid line adds one counter in response order.
                counters.Add(new ApplicationActivationCounter() { Application = Converter.ApplicationFromId(int.Parse(data[1])),
                    Activations = int.Parse(data[2])});

            }, "XU1008").ExecuteAsync(cancellationToken);

            if (lastDataZeroIndex != "A")
            {
                throw new ResponseParsingException();
            }

            return counters;
        }

        public Task ResetApplicationActivationsAsync(CancellationToken cancellationToken)
        {
            // Unlike the other resets, this sends two arguments, -1 and then 0.
            return new StatusCommand(SicsClient, "XU1008").AddArgument(-1).AddArgument(0).ExecuteAsync(cancellationToken);
        }

        public Task<string> GetTotalNumberOfKeyPressesAsync(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(SicsClient, "XM1016").ExecuteAsync(cancellationToken);
        }

        public Task ResetTotalNumberOfKeyPressesAsync(CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XM1016").AddArgument(0).ExecuteAsync(cancellationToken);
        }

        public Task<string> GetTotalNumberOfBuiltInWeightMovementsAsync(CancellationToken cancellationToken)
        {
            // Read as a raw string like the other plain counters, with its own reset below.
            return new SingleStringReadCommand(SicsClient, "XM1017").ExecuteAsync(cancellationToken);
        }

        public Task ResetTotalNumberOfBuiltInWeightMovementsAsync(CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XM1017").AddArgument(0).ExecuteAsync(cancellationToken);
        }
    }
}
