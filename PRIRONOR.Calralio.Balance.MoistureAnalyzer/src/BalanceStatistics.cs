/*
 * Extends the shared balance statistics with moisture-analyzer counters: heater operating time and
 * door cycles are read and reset, and temperature calibration data can be cleared. Reads parse the
 * reply fields in a lambda passed to SingleReadCommand, resets send a StatusCommand with the same
 * command code plus a single 0 argument, and every call goes through the inherited SicsClient.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer;

public class BalanceStatistics : Sics.Balance.BalanceStatistics, IBalanceStatistics
{
    public BalanceStatistics(ISicsClient sicsClient) : base(sicsClient)
    {
    }

    public Task<HeaterOperatingInfo> GetHeaterOperatingInfoAsync(CancellationToken cancellationToken)
    {
        return new SingleReadCommand<HeaterOperatingInfo>(SicsClient, data =>
        {
            // The reply must have exactly six fields, and field 0 is never read. int.Parse throws
            // if a field is not numeric, and the DateTime constructor throws if the fields make no
            // valid date.
            if (data.Count != 6)
                throw new ResponseParsingException();

            return new HeaterOperatingInfo
            {
                OperatingSince = new DateTime(int.Parse(data[5]), int.Parse(data[4]), int.Parse(data[3])),
                OperatingTime = new Duration
                {
                    Days = 0, Hours = int.Parse(data[1]), Minutes = int.Parse(data[2]), Seconds = 0
                }
            };
        }, "XM1061").ExecuteAsync(cancellationToken);
    }
    
    public async Task ResetHeaterOperatingHoursAsync(CancellationToken cancellationToken)
    {
        await new StatusCommand(SicsClient, "XM1061")
            .AddArgument(0)
            .ExecuteAsync(cancellationToken);
    }
    
    public Task<DoorCyclesInfo> GetDoorCyclesInfoAsync(CancellationToken cancellationToken)
    {
        return new SingleReadCommand<DoorCyclesInfo>(SicsClient, data =>
        {
            if (data.Count != 5)
                throw new ResponseParsingException();

            return new DoorCyclesInfo
            {
                OperatingSince = new DateTime(int.Parse(data[4]), int.Parse(data[3]), int.Parse(data[2])),
                Total = int.Parse(data[1])
            };
        }, "XM1042").ExecuteAsync(cancellationToken);
    }

    public async Task ResetDoorCyclesAsync(CancellationToken cancellationToken)
    {
        await new StatusCommand(SicsClient, "XM1042")
            .AddArgument(0)
            .ExecuteAsync(cancellationToken);
    }

    public async Task ResetTemperatureCalibrationData(CancellationToken cancellationToken)
    {
        var i = 0;
        // Sends the command for index 0, then 1, 2 and so on, until any exception, including
        // cancellation, ends the loop. The exception is swallowed, so the method always returns
        // normally.
        while (true)
        {
            try
            {
                await new StatusCommand(SicsClient, "XP0243")
                    .AddArgument(i) // Index, Returns a response although there was no laod adjuszment
                    .AddArgument(0) // Always 0
                    .ExecuteAsync(cancellationToken);
            }
            catch (Exception)
            {
                break;
            }

            i++;
        }
    }

    public async Task ResetTemperatureCalibrationAndWeighCalibrationCount(CancellationToken cancellationToken)
    {
        try
        {
            // We have to temporaly increase timeout, because this sics is repartitioning the nodes, so the response will take significantly longer
            var sicsCommand = new StatusCommand(SicsClient, "XA0002", "I4")
            {
                TimeoutMs = 20000
            };
            // A ConnectorException here is swallowed, so the caller sees success either way; any
            // other exception still propagates.
            await sicsCommand.ExecuteAsync(cancellationToken);
        }
        catch (ConnectorException)
        {
        }
    }
}
