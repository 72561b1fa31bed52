/*
 * Adapts Balance for a network-connected balance by overriding the mode change, adjustment info
 * and load cell temperature. The mode change sends the same XP0600 command with a shorter timeout.
 * When the connection breaks, it reconnects through ICore instead of failing at once. Adjustment
 * states are read with XP1804 and a two-number index.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.OemBalances.Balance
{
    public class EthernetBalance : Balance
    {
        private readonly IEventNotifier _eventNotifier;
        private readonly ICore _core;
        private readonly IBuiltInWeights _builtInWeights;
        private static readonly ILogger Logger = new Logger();

        public EthernetBalance(
            ISicsClient sicsClient,
            IBalanceModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier,
            I14Reader i14Reader,
            IBuiltInWeights builtInWeights,
            ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, i14Reader, builtInWeights, core)
        {
            _eventNotifier = eventNotifier;
            _core = core;
            _builtInWeights = builtInWeights;
        }

        /// <summary>
        /// Same flow as the base override, but with a 10 second timeout and a reconnect path. Its
        /// wait loop reads weight with SI/S directly rather than through ReadWeight.
        /// </summary>
        public override async Task SetBalanceModeAsync(BalanceMode mode, CancellationToken cancellationToken, bool waitForDeviceReady)
        {
            try
            {
                var command = new StatusCommand(SicsClient, "XP0600", "I4");
                command.AddArgument(mode == BalanceMode.Test ? 1 : 0);
                command.TimeoutMs = 10000;

                try
                {
                    await command.ExecuteAsync(cancellationToken);
                }
                catch (ConnectorException)
                {
                    // A ConnectorException leads here; if the core is still in ReadyReconnecting
                    // it is disconnected first. Then up to 45 reconnect attempts are made back to
                    // back, with no delay between them.
                    if (_core.CoreState == CoreState.ReadyReconnecting)
                    {
                        await _core.DisconnectAsync(cancellationToken);
                    }
                    var maxTrys = 45;
                    for (int retryCounter = 1; retryCounter <= maxTrys; retryCounter++)
                    {
                        // Cancellation only leaves the loop, and execution then goes on to publish
                        // the requested mode.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }

                        try
                        {
                            Logger.Debug("Reconnect try # " + retryCounter);
                            // Each attempt uses CancellationToken.None, so cancellation is noticed
                            // only between attempts. A successful attempt ends the loop, and
                            // XP0600 is not sent again before the new mode is published.
                            await _core.ReconnectAsync(CancellationToken.None);
                            break;
                        }
                        catch (System.Exception)
                        {
                            // Only the 45th failure is rethrown, reaching the outer catch that
                            // clears the device state; earlier failures are dropped.
                            if (retryCounter == maxTrys)
                            {
                                throw;
                            }
                        }
                    }
                }

                _eventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = LocalizationManager.Translate(mode.GetKey()) });

                if (waitForDeviceReady)
                {
                    IWeightSample sample;
                    do
                    {
                        await Task.Delay(200, cancellationToken);

                        cancellationToken.ThrowIfCancellationRequested();

                        sample = await new WeightCommand(SicsClient, "SI", "S")
                            .ReadWeight(cancellationToken);
                    } while (sample.LoadRange == LoadRange.OutOfRange || !sample.IsStable);
                }
            }
            catch (System.Exception)

            {
                _eventNotifier.Publish(new DeviceStateInfoEvent());
                throw;
            }
        }

        public override Task<decimal> GetLoadCellTemperature(CancellationToken cancellationToken)
        {
            var command = new SingleDecimalReadCommandSecondValue(SicsClient, "XP1801");
            // AddArgument returns the command, so the arguments 26 and 0 chain onto XP1801; the
            // task is returned unawaited.
            command.AddArgument(26).AddArgument(0);
            return command.ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Same per-state isolation as the base version, but every state comes from XP1804 and
        /// differs only in its index pair.
        /// </summary>
        public override async Task<IAdjustmentInfo> GetAdjustmentInfo(CancellationToken cancellationToken)
        {
            var adjustmentInfo = new AdjustmentInfo();

            try
            {
                adjustmentInfo.ProductionLinearization = await ReadAdjustmentState(
                    "XP1804",
                    new List<int> {7, 0},
                    cancellationToken);
            }
            catch (System.Exception)
            {
                //if we can't read that, we just don't have a result
            }

            try
            {
                if (_builtInWeights.HasBuiltInWeights)
                {
                    adjustmentInfo.StandardCalibration = await ReadAdjustmentState(
                        "XP1804",
                        new List<int> {16, 0},
                        cancellationToken);
                }
                else
                {
                    adjustmentInfo.StandardCalibration = AdjustmentState.NotAvailable;
                }
            }
            catch (System.Exception)
            {
                //if we can't read that, we just don't have a result
            }

            try
            {
                adjustmentInfo.ProductionCalibration = await ReadAdjustmentState(
                    "XP1804",
                    new List<int> {8, 0},
                    cancellationToken);
            }
            catch (System.Exception)
            {
                //if we can't read that, we just don't have a result
            }

            try
            {
                adjustmentInfo.UserCalibration = await ReadAdjustmentState(
                    "XP1804",
                    new List<int> {9, 0},
                    cancellationToken);
            }
            catch (System.Exception)
            {
                //if we can't read that, we just don't have a result
            }

            return adjustmentInfo;
        }

        /// <summary>
        /// Replies here must split into four fields, and the index is a list of arguments sent in
        /// order, e.g. {16, 0} for standard calibration.
        /// </summary>
        private Task<AdjustmentState> ReadAdjustmentState(string commandId, IEnumerable<int> index, CancellationToken cancellationToken)
        {
            var command = new SingleReadCommand<AdjustmentState>(base.SicsClient, data =>
                {
                    if (data.Count != 4)
                    {
                        throw new ResponseParsingException();
                    }

                    // Only the first character of the fourth field is checked, so "1" and "10"
                    // both give Ok. An empty field makes Substring throw
                    // ArgumentOutOfRangeException rather than ResponseParsingException.
                    switch (data[3].Substring(0, 1))
                    {
                        case "0":
                            return AdjustmentState.NotOk;
                        case "1":
                            return AdjustmentState.Ok;
                        default:
                            throw new ResponseParsingException();
                    }
                }, commandId);


            foreach (var i in index)
            {
                command.AddArgument(i);
            }

            return command.ExecuteAsync(cancellationToken);
        }
    }
}
