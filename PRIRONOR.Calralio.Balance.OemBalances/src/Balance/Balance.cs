/*
 * Reads the state of a balance over a SICS client and switches it between weighing and test mode.
 * The state covers mode, weighing settings, serial number, TDNR, cell ID, software versions and
 * adjustment status. Most reads build a one-off command with a parser lambda that checks the
 * response's field count, maps a code string to an enum, and throws ResponseParsingException on
 * anything else. Many reads try a primary source and fall back to a second command or a fixed
 * value when it throws, so callers often get a result rather than an exception. Mode reads and
 * changes publish a DeviceStateInfoEvent, or an empty one on failure, and the bridge version is
 * read once and then kept in a field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.OemBalances.Balance
{
    /// <summary>
    /// Abstract base for the serial and Ethernet variants; it keeps its own references to
    /// _i14Reader, the event notifier and the built-in weights info, next to what CompactBalance
    /// receives.
    /// </summary>
    public abstract class Balance : CompactBalance
    {
        private readonly I14Reader _i14Reader;
        private readonly IEventNotifier _eventNotifier;
        private readonly IBuiltInWeights _builtInWeights;

        public Balance(
            ISicsClient sicsClient,
            IBalanceModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier,
            I14Reader i14Reader,
            IBuiltInWeights builtInWeights,
            ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        {
            _i14Reader = i14Reader;
            _eventNotifier = eventNotifier;
            _builtInWeights = builtInWeights;
        }

        /// <summary>
        /// Builds the condition from four reads in sequence: mode, M03, M02, then M23. Inclination
        /// is always Neutral, value release always Off, and the third constructor argument is null.
        /// A failure in the mode, M03 or M02 read propagates, and only M23 has a fallback. Calling
        /// this also publishes a device state event, as a side effect of GetBalanceModeAsync.
        /// </summary>
        public override async Task<IBalanceCondition> GetBalanceCondition(CancellationToken cancellationToken)
        {
            var mode = await GetBalanceModeAsync(cancellationToken);
            var inclinationState = InclinationState.Neutral;
            var weighingSetting = new WeighingSetting
            {
                AutoZero = await new SingleReadCommand<AutoZero>(
                        SicsClient,
                        data =>
                        {
                            if (data.Count != 2)
                            {
                                throw new ResponseParsingException();
                            }

                            // The code sits in the second field: a two-field reply with "0" there
                            // yields AutoZero.On and "1" yields AutoZero.Off.
                            switch (data[1])
                            {
                                case "0":
                                    return AutoZero.On;
                                case "1":
                                    return AutoZero.Off;
                                default:
                                    throw new ResponseParsingException();
                            }
                        },
                        "M03")
                    .ExecuteAsync(cancellationToken),

                ValueRelease = ValueRelease.Off,

                EnvironmentMode = await new SingleReadCommand<EnvironmentMode>(
                        SicsClient,
                        data =>
                        {
                            if (data.Count != 2)
                            {
                                throw new ResponseParsingException();
                            }

                            switch (data[1])
                            {
                                case "0":
                                    return EnvironmentMode.Manual;
                                case "1":
                                    return EnvironmentMode.Standard;
                                case "2":
                                    return EnvironmentMode.Challenging;
                                case "3":
                                    return EnvironmentMode.Coarse;
                                case "4":
                                    return EnvironmentMode.Filling;
                                default:
                                    throw new ResponseParsingException();
                            }
                        },
                        "M02")
                    .ExecuteAsync(cancellationToken),
            };

            // Only a SyntaxErrorException from M23 is absorbed, and it leaves Readability at the
            // enum's zero value; any other exception propagates.
            try
            {
                weighingSetting.Readability = await new SingleReadCommand<Readability>(
                        SicsClient,
                        data =>
                        {
                            if (data.Count != 2)
                            {
                                throw new ResponseParsingException();
                            }

                            switch (data[1])
                            {
                                case "0":
                                    return Readability.Hidden;
                                case "1":
                                    return Readability.One;
                                case "2":
                                    return Readability.Two;
                                case "3":
                                    return Readability.Three;
                                case "4":
                                    return Readability.Four;
                                case "5":
                                    return Readability.Five;
                                default:
                                    throw new ResponseParsingException();
                            }
                        },
                        "M23")
                    .ExecuteAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                weighingSetting.Readability = default(Readability);
            }

            var condition = new BalanceCondition(
                mode,
                inclinationState,
                null,
                weighingSetting);

            return condition;
        }

        public override async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            // Any exception from _i14Reader, not just a missing value, falls back to the I4
            // command with a 3 second timeout; an error from that fallback reaches the caller.
            try
            {
                return await _i14Reader.GetSerialNumberAsync(SicsClient, cancellationToken);
            }
            catch (Exception)
            {
                return await new SingleReadCommand<string>(
                        SicsClient,
                        data =>
                        {
                            if (data.Count != 2)
                            {
                                throw new ResponseParsingException();
                            }
                            return data[1];
                        },
                        "I4", "I4")
                    {
                        TimeoutMs = 3000
                    }
                    .ExecuteAsync(cancellationToken);
            }
        }

        public override async Task<Tdnr> GetTdnrAsync(CancellationToken cancellationToken)
        {
            try
            {
                // A null balance TDNR and an exception both lead to the bridge TDNR; an exception
                // from the bridge read itself is not caught.
                var tdnr = await _i14Reader.GetBalanceTdnrAsync(SicsClient, cancellationToken);

                if (tdnr == null)
                {
                    return await _i14Reader.GetBridgeTdnrAsync(SicsClient, cancellationToken);
                }
                return tdnr;
            }
            catch (Exception)
            {
                return await _i14Reader.GetBridgeTdnrAsync(SicsClient, cancellationToken);
            }           
        }

        public override async Task<string> GetCellIdAsync(CancellationToken cancellationToken)
        {
            try
            {
                // XP0361 is tried first and XP0305 on any failure; a failure of XP0305 propagates.
                return await new SingleStringReadCommand(
                        SicsClient,
                        "XP0361")
                    .ExecuteAsync(cancellationToken, true);
            }
            catch (Exception)
            {
                return await new SingleStringReadCommand(
                        SicsClient,
                        "XP0305")
                    .ExecuteAsync(cancellationToken, true);
            }
        }

        public override async Task<Tuple<string, string>[]> GetSoftwareVersionListAsync(CancellationToken cancellationToken)
        {
            var versionList = new List<Tuple<string, string>>();
            try
            {
                // The callback adds one pair per call, taking the fields at index 2 and 3 of a
                // four-field record; any other field count aborts the read.
                await new ListReadCommand(
                        SicsClient,
                        data =>
                            {
                                if (data.Count != 4)
                                {
                                    throw new ResponseParsingException();
                                }

                                versionList.Add(new Tuple<string, string>(data[2], data[3]));                                    
                            },
                        "XM0021")
                    .ExecuteAsync(cancellationToken);
            }
            catch (Exception)
            {
                // Pairs added before a failure stay in the list, and one more fixed pair is
                // appended, so the result is never empty after an error.
                versionList.Add(new Tuple<string, string>("ToDo", "ToDo"));
            }

            return versionList.ToArray();
        }

        public override async Task<BalanceMode> GetBalanceModeAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Only codes "0" and "2" are accepted. Any other code, a timeout after 30 seconds,
                // a transport error or cancellation lands in the catch below. That catch clears
                // the published state and reports Weighing, so this method does not throw.
                var modeEnum = await new SingleReadCommand<BalanceMode>(
                        SicsClient,
                        data =>
                            {
                                if (data.Count != 2)
                                {
                                    throw new ResponseParsingException();
                                }

                                switch (data[1])
                                {
                                    case "0":
                                        return BalanceMode.Weighing;
                                    case "2":
                                        return BalanceMode.Test;
                                    default:
                                        throw new ResponseParsingException();
                                }
                            },
                        "I26", "I26")
                    {
                        TimeoutMs = 30000
                    }
                    .ExecuteAsync(cancellationToken);

                // The published state is the localized text for the mode's key.
                _eventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = LocalizationManager.Translate(modeEnum.GetKey()) });

                return modeEnum;
            }
            catch (Exception)
            {
                _eventNotifier.Publish(new DeviceStateInfoEvent());
                return BalanceMode.Weighing;
            }
        }

        public override async Task SetBalanceModeAsync(BalanceMode mode, CancellationToken cancellationToken, bool waitForDeviceReady)
        {
            try
            {
                var command = new StatusCommand(SicsClient, "XP0600", "I4");
                // XP0600 gets 1 for Test and 0 for every other mode, so Weighing and any other
                // value both send 0.
                command.AddArgument(mode == BalanceMode.Test ? 1 : 0);
                command.TimeoutMs = 30000;
                await command.ExecuteAsync(cancellationToken);

                _eventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = LocalizationManager.Translate(mode.GetKey()) });

                // When asked to wait, this polls every 200 ms until a sample is in range and
                // stable. The loop ends only on such a sample, on cancellation, or when a read
                // throws.
                if (waitForDeviceReady)
                {
                    IWeightSample sample;
                    do
                    {
                        await Task.Delay(200, cancellationToken);

                        // Task.Delay already throws if cancelled during the wait; this also
                        // catches a cancellation that arrives just after the delay completes.
                        cancellationToken.ThrowIfCancellationRequested();

                        sample = await ReadWeight(cancellationToken);
                    } while (sample.LoadRange == LoadRange.OutOfRange || !sample.IsStable);
                }
            }
            catch (Exception)
            {
                // Any failure, cancellation included, clears the published device state before the
                // exception is rethrown unchanged.
                _eventNotifier.Publish(new DeviceStateInfoEvent());
                throw;
            }
        }

        /// <summary>
        /// Overridable hook for the weight read in the wait loop above; EthernetBalance's own loop
        /// builds its weight command directly instead of calling this.
        /// </summary>
        protected virtual async Task<IWeightSample> ReadWeight(CancellationToken cancellationToken)
        {
            return await new WeightCommand(SicsClient).ReadWeight(cancellationToken);
        }

        /// <summary>
        /// Each of the four states is read in its own try, so one failing read leaves only that
        /// property at its default and the others are still attempted.
        /// </summary>
        public override async Task<IAdjustmentInfo> GetAdjustmentInfo(CancellationToken cancellationToken)
        {
            var adjustmentInfo = new AdjustmentInfo();

            try
            {
                adjustmentInfo.ProductionLinearization = await ReadAdjustmentState(
                    "XP0207",
                    0,
                    cancellationToken);
            }
            catch (Exception)
            {
                //if we can't read that, we just don't have a result
            }

            try
            {
                // Without built-in weights, standard calibration is reported NotAvailable without
                // contacting the balance.
                if (_builtInWeights.HasBuiltInWeights)
                {
                    adjustmentInfo.StandardCalibration = await ReadAdjustmentState(
                        "XP0216",
                        0,
                        cancellationToken);
                }
                else
                {
                    adjustmentInfo.StandardCalibration = AdjustmentState.NotAvailable;
                }
            }
            catch (Exception)
            {
                //if we can't read that, we just don't have a result
            }

            try
            {
                adjustmentInfo.ProductionCalibration = await ReadAdjustmentState(
                    "XP0208",
                    0,
                    cancellationToken);
            }
            catch (Exception)
            {
                //if we can't read that, we just don't have a result
            }

            try
            {
                adjustmentInfo.UserCalibration = await ReadAdjustmentState(
                    "XP0209",
                    0,
                    cancellationToken);
            }
            catch (Exception)
            {
                //if we can't read that, we just don't have a result
            }

            return adjustmentInfo;
        }

        /// <summary>
        /// Sends commandId with the single index argument. The reply must split into three fields,
        /// and the third holds the state, e.g. "1" gives Ok and "0" gives NotOk. The task is
        /// returned unawaited, so errors surface at the caller's await inside its try.
        /// </summary>
        private Task<AdjustmentState> ReadAdjustmentState(string commandId, int index, CancellationToken cancellationToken)
        {
            var command = new SingleReadCommand<AdjustmentState>(base.SicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }

                switch (data[2])
                {
                    case "0":
                        return AdjustmentState.NotOk;
                    case "1":
                        return AdjustmentState.Ok;
                    default:
                        throw new ResponseParsingException();
                }
            }, commandId);
            command.AddArgument(index);
            return command.ExecuteAsync(cancellationToken);
        }

        private async Task<List<string>> GetBridgeTermOptionSoftwareVersionAsync(CancellationToken cancellationToken)
        {
            return await _i14Reader.GetBridgeTerminalOptionSoftwareVersionAsync(SicsClient, cancellationToken);
        }

        private async Task<List<string>> GetDeviceIdentifiersAsync(CancellationToken cancellationToken)
        {
            return await _i14Reader.GetDeviceIdentifiersAsync(SicsClient, cancellationToken);
        }

        /// <summary>
        /// Reads identifiers first, then pairs each one with the bridge terminal option version at
        /// the same position; the result has one entry per identifier.
        /// </summary>
        public async Task<List<Tuple<string, string>>> GetDeviceIdentifierVersionsAsync(CancellationToken cancellationToken)
        {
            var deviceIdentifiers = await GetDeviceIdentifiersAsync(cancellationToken);
            var bridgeTermOptionVersion = await GetBridgeTermOptionSoftwareVersionAsync(cancellationToken);

            var i = 0; 
            var deviceIDVersions = new List<Tuple<string, string>>();
            foreach (var deviceId in deviceIdentifiers)
            {
                deviceIDVersions.Add(new Tuple<string, string>(deviceId, bridgeTermOptionVersion[i]));
                i++;
            }
            return deviceIDVersions;
        }

        /// <summary>
        /// Cache for GetBridgeSoftwareVersionAsync: null until the first successful read, then kept
        /// for the lifetime of the instance.
        /// </summary>
        private List<Tuple<string, string>> deviceIDVersions;
        public override async Task<string> GetBridgeSoftwareVersionAsync(CancellationToken cancellationToken)
        {
            // If the read throws, the field stays null and the next call reads again.
            if (deviceIDVersions == null)
                deviceIDVersions = await GetDeviceIdentifierVersionsAsync(cancellationToken);
            // Returns the version paired with the identifier exactly equal to "Bridge", or null
            // when there is none.
            return deviceIDVersions.Find(m => m.Item1 == "Bridge")?.Item2;
        }
    }

    /// <summary>
    /// Concrete balance that adds nothing to Balance and only forwards its dependencies.
    /// </summary>
    public class SerialComBalance : Balance
    {
        public SerialComBalance(
            ISicsClient sicsClient,
            IBalanceModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier,
            I14Reader i14Reader,
            IBuiltInWeights builtInWeights,
            ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, i14Reader, builtInWeights, core)
        {

        }
    }
}
