/*
 * Drives a moisture analyzer over the SICS client by building read and status commands from a
 * command id and arguments, then turning the reply fields into enums, strings or decimals. Several
 * reads treat a syntax error reply as an unsupported feature and fall back to a default value
 * instead of throwing. GetBalanceCondition and GetAdjustmentInfo combine several of these reads,
 * each guarded on its own, so one failed read affects only its own field. SetBalanceModeAsync
 * records TargetBalanceMode and publishes a device state event, and the two inclinometer helpers
 * share one 200 ms polling loop.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer
{
    public class Balance : ModularBalance
    {
        /// <summary>
        /// Kept here because GetAdjustmentInfo casts it to BuiltInWeights to ask whether the device
        /// has built-in weights.
        /// </summary>
        private readonly IBuiltInWeights _builtInWeights;

        public Balance(ISicsClient sicsClient, IBalanceModelDecomposer modelDecomposer, IEventNotifier eventNotifier, IBuiltInWeights builtInWeights, ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        {
            // The base constructor has already run with this argument by the time this check is
            // reached.
            if (builtInWeights == null)
            {
                throw new ArgumentNullException("builtInWeights");
            }
            _builtInWeights = builtInWeights;
            // The texts of the "MoistureAnalyzer:" keys of the device class files and records.
            Localization.LocalizationManager.RegisterResourceManager(Properties.MoistureAnalyzerText.ResourceManager, "MoistureAnalyzer");
        }

        /// <summary>
        /// Reads I28 and expects two fields: "0" maps to Uncalibrated and "1" to Catched, and any
        /// other field count or value is a parse error.
        /// </summary>
        public override async Task<InclinationState> GetInclinationState(CancellationToken cancellationToken)
        {
            try
            {
                var command = new SingleReadCommand<InclinationState>(SicsClient, data =>
                {
                    if (data.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }
                    switch (data[1])
                    {
                        case "0":
                            return InclinationState.Uncalibrated;
                        case "1":
                            return InclinationState.Catched;
                        default:
                            throw new ResponseParsingException();
                    }
                }, "I28");
                return await command.ExecuteAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                return await Task.FromResult(InclinationState.NotSupported);
            }
            catch (Exception)
            {
                return await Task.FromResult(InclinationState.Unknown);
            }
        }

        /// <summary>
        /// The display unit is index 1 and the host unit is index 0, and both go through
        /// GetUnitAsync, so they share its fallback.
        /// </summary>
        public override async Task<Unit> GetDisplayUnitAsync(CancellationToken cancellationToken)
        {
            return await GetUnitAsync(1, cancellationToken);
        }

        public override async Task<Unit> GetHostUnitAsync(CancellationToken cancellationToken)
        {
            return await GetUnitAsync(0, cancellationToken);
        }

        public override async Task<Unit> GetUnitAsync(int index, CancellationToken cancellationToken)
        {
            try
            {
                return await base.GetUnitAsync(index, cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                // If the base read gets a syntax error, index 0 and index 1 both return the
                // display unit of a single SI weight reading, so the host and display units then
                // agree.
                var weightCommand = new WeightCommand(SicsClient, "SI", "S");
                var weightSample = await weightCommand.ReadWeight(cancellationToken);
                return weightSample.DisplayUnit;
            }
        }

        /// <summary>
        /// Reads the balance mode and the inclination first. It then reads auto-zero (M03),
        /// weighing mode (M01), environment (M02) and readability (M23) one after another, each in
        /// its own try block, and wraps the results in a BalanceCondition.
        /// </summary>
        public override async Task<IBalanceCondition> GetBalanceCondition(CancellationToken cancellationToken)
        {
            var balanceMode = await GetBalanceModeAsync(cancellationToken);
            var inclinationState = await GetInclinationState(cancellationToken);
            var weighingSetting = new WeighingSetting();
            try
            {
                // Expects a two-field reply, where "0" yields On and "1" yields Off. Only a failed
                // command or a syntax error is caught for this setting.
                weighingSetting.AutoZero = await new SingleReadCommand<AutoZero>(SicsClient, data =>
                {
                    if (data.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }
                    switch (data[1])
                    {
                        case "0":
                            return AutoZero.On;
                        case "1":
                            return AutoZero.Off;
                        default:
                            throw new ResponseParsingException();
                    }
                }, "M03").ExecuteAsync(cancellationToken);
            }
            catch (CommandFailedException ex)
            {
                // A failed command whose first reply field is "I" falls back to On. A failed
                // command with any other first field leaves AutoZero as the new WeighingSetting
                // had it.
                if (ex.Response.Data[0] == "I")
                {
                    weighingSetting.AutoZero = AutoZero.On;
                }
            }
            catch (SyntaxErrorException)
            {
                weighingSetting.AutoZero = AutoZero.On;
            }

            try
            {
                // Unlike the other settings, unlisted codes map to WeighingMode.Unknown instead of
                // failing. An "I" failure or any exception other than a failed command also gives
                // Unknown. A failed command with another first field leaves the mode unchanged.
                weighingSetting.WeighingMode = await new SingleReadCommand<WeighingMode>(SicsClient, data =>
                {
                    if (data.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }
                    switch (data[1])
                    {
                        case "0":
                            return WeighingMode.Normal;
                        case "1":
                            return WeighingMode.Fast;
                        case "2":
                            return WeighingMode.Quixx;
                        case "3":
                            return WeighingMode.IS;
                        case "4":
                            return WeighingMode.IV;
                        default:
                            return WeighingMode.Unknown;
                    }
                }, "M01").ExecuteAsync(cancellationToken);
            }
            catch (CommandFailedException ex)
            {
                if (ex.Response.Data[0] == "I")
                {
                    weighingSetting.WeighingMode = WeighingMode.Unknown;
                }
            }
            catch (Exception)
            {
                weighingSetting.WeighingMode = WeighingMode.Unknown;
            }
            // Value release is not read from the device; it is always reported as None.
            weighingSetting.ValueRelease = ValueRelease.None;

            try
            {
                // Codes 0 to 4 map to Off through Dynamic. An "I" failure or a syntax error falls
                // back to Standard.
                weighingSetting.EnvironmentMode = await new SingleReadCommand<EnvironmentMode>(SicsClient, data =>
                {
                    if (data.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }
                    switch (data[1])
                    {
                        case "0":
                            return EnvironmentMode.Off;
                        case "1":
                            return EnvironmentMode.Stable;
                        case "2":
                            return EnvironmentMode.Standard;
                        case "3":
                            return EnvironmentMode.Unstable;
                        case "4":
                            return EnvironmentMode.Dynamic;
                        default:
                            throw new ResponseParsingException();
                    }
                }, "M02").ExecuteAsync(cancellationToken);
            }
            catch (CommandFailedException ex)
            {
                if (ex.Response.Data[0] == "I")
                {
                    weighingSetting.EnvironmentMode = EnvironmentMode.Standard;
                }
            }
            catch (SyntaxErrorException)
            {
                weighingSetting.EnvironmentMode = EnvironmentMode.Standard;
            }
            try
            {
                // Codes 0 to 5 map to Read_1 through Read_50. If the setting cannot be read ("I"
                // failure or syntax error), Read_d_1 is used.
                weighingSetting.Readability = await new SingleReadCommand<Readability>(SicsClient, data =>
                {
                    if (data.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }
                    switch (data[1])
                    {
                        case "0":
                            return Readability.Read_1;
                        case "1":
                            return Readability.Read_2;
                        case "2":
                            return Readability.Read_5;
                        case "3":
                            return Readability.Read_10;
                        case "4":
                            return Readability.Read_20;
                        case "5":
                            return Readability.Read_50;
                        default:
                            throw new ResponseParsingException();
                    }
                }, "M23").ExecuteAsync(cancellationToken);
            }
            catch (CommandFailedException ex)
            {
                if (ex.Response.Data[0] == "I")
                {
                    weighingSetting.Readability = Readability.Read_d_1;
                }
            }
            catch (SyntaxErrorException)
            {
                weighingSetting.Readability = Readability.Read_d_1;
            }
            // The decimal sequence is passed as null. The cast picks the constructor overload that
            // takes an IEnumerable<decimal>.
            return new BalanceCondition(balanceMode, inclinationState, (IEnumerable<decimal>)null, weighingSetting);
        }

        /// <summary>
        /// Fills the moisture analyzer AdjustmentInfo from four XP reads plus the inclination
        /// state. Each read is guarded separately, so a failure leaves only that property at its
        /// default, and the object is still returned.
        /// </summary>
        public override async Task<IAdjustmentInfo> GetAdjustmentInfo(CancellationToken cancellationToken)
        {
            var adjustmentInfo = new AdjustmentInfo();

            try
            {
                adjustmentInfo.ProductionLinearization = await ReadAdjustmentState("XP0207", 0, cancellationToken);
            }
            catch (Exception)
            {
            }

            try
            {
                // The cast sits inside the try, so another IBuiltInWeights implementation or a
                // failed lookup leaves StandardCalibration unset. Without built-in weights it is
                // reported as NotExistent and XP0216 is never sent.
                if (await ((BuiltInWeights)_builtInWeights).GetIfHasBuiltInWeights(cancellationToken))
                {
                    adjustmentInfo.StandardCalibration = await ReadAdjustmentState("XP0216", 0, cancellationToken);
                }
                else
                {
                    adjustmentInfo.StandardCalibration = AdjustmentState.NotExistent;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                adjustmentInfo.ProductionCalibration = await ReadAdjustmentState("XP0208", 0, cancellationToken);
            }
            catch (Exception)
            {
            }

            try
            {
                adjustmentInfo.UserCalibration = await ReadAdjustmentState("XP0209", 0, cancellationToken);
            }
            catch (Exception)
            {
            }

            try
            {
                // Maps the inclination reading onto the sensor's adjustment state, with
                // NotSupported becoming NotExistent. An unlisted value leaves the property unset.
                switch (await GetInclinationState(cancellationToken))
                {
                    case InclinationState.Unknown:
                        adjustmentInfo.InclinationSensor = AdjustmentState.Unknown;
                        break;

                    case InclinationState.Uncalibrated:
                        adjustmentInfo.InclinationSensor = AdjustmentState.Executed;
                        break;

                    case InclinationState.Catched:
                        adjustmentInfo.InclinationSensor = AdjustmentState.NotExecuted;
                        break;

                    case InclinationState.NotSupported:
                        adjustmentInfo.InclinationSensor = AdjustmentState.NotExistent;
                        break;
                }
            }
            catch (SyntaxErrorException)
            {
            }

            return adjustmentInfo;
        }

        /// <summary>
        /// Sends the command with the index as its only argument and expects three reply fields,
        /// the third being "0" for NotExecuted or "1" for Executed. Anything else is a parse error,
        /// which every caller here swallows.
        /// </summary>
        private Task<AdjustmentState> ReadAdjustmentState(string commandId, int index, CancellationToken cancellationToken)
        {
            var command = new SingleReadCommand<AdjustmentState>(SicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }
                switch (data[2])
                {
                    case "0":
                        return AdjustmentState.NotExecuted;
                    case "1":
                        return AdjustmentState.Executed;
                    default:
                        throw new ResponseParsingException();
                }
            }, commandId);
            command.AddArgument(index);
            return command.ExecuteAsync(cancellationToken);
        }

        #region BalanceMode

        /// <summary>
        /// Set only after XP0600 has been accepted and before any wait for the device, so it holds
        /// the last requested mode even if the readiness wait later fails.
        /// </summary>
        public BalanceMode TargetBalanceMode { get; private set; }

        /// <summary>
        /// Switches mode with XP0600, passing 1 for Service and 0 for any other mode, under a 30 s
        /// timeout. It then publishes the translated mode name as the device state.
        /// </summary>
        public override async Task SetBalanceModeAsync(BalanceMode mode, CancellationToken cancellationToken, bool waitForDeviceReady)
        {
            try
            {
                var command = new StatusCommand(SicsClient, "XP0600", "I4");
                command.AddArgument(mode == BalanceMode.Service ? 1 : 0);
                command.TimeoutMs = 30000;
                await command.ExecuteAsync(cancellationToken, true, false);
                EventNotifier.Publish(new DeviceStateInfoEvent
                {
                    DeviceState = Localization.LocalizationManager.Translate(Localization.EnumToTranslatableKey.GetKey(mode))
                });
                TargetBalanceMode = mode;

                // When asked to wait, it gives the device 4 s and then reads an SI weight every
                // 200 ms. The loop ends only on a sample that is stable with a load range other
                // than OK, on cancellation, or on an exception.
                if (waitForDeviceReady)
                {
                    await Task.Delay(4 * 1000, cancellationToken);
                    while (true)
                    {
                        await Task.Delay(200, cancellationToken);
                        cancellationToken.ThrowIfCancellationRequested();
                        var weightCommand = new WeightCommand(SicsClient, "SI", "S");
                        var weightSample = await weightCommand.ReadWeight(cancellationToken);
                        if (weightSample.LoadRange != LoadRange.OK && weightSample.IsStable)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // On any failure the published device state is cleared with null, and then the
                // exception is rethrown unchanged.
                EventNotifier.Publish(new DeviceStateInfoEvent
                {
                    DeviceState = null
                });
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Reads one SI weight and sends Z, both with a 300 s timeout. The stability check uses the
        /// sample read before taring, so an unstable reading raises OperationCanceledException even
        /// though Z was already sent.
        /// </summary>
        public override async Task TareAsyncWithException(CancellationToken cancellationToken)
        {
            var command = new WeightCommand(SicsClient, "SI", "S")
            { TimeoutMs = 300 * 1000 };
            IWeightSample weightSample;
            try
            {
                weightSample = await command.ReadWeight(cancellationToken);
                var tareCommand = new StatusCommand(SicsClient, "Z")
                { TimeoutMs = 300 * 1000 };
                await tareCommand.ExecuteAsync(cancellationToken, true, false);
            }
            catch (ResponseParsingException)
            {
                // A reply that cannot be parsed is reported to the caller as a cancellation, the
                // same as an unstable sample.
                throw new OperationCanceledException();
            }
            if (!weightSample.IsStable)
            {
                throw new OperationCanceledException();
            }
        }

        public Task<string> GetLcdType(CancellationToken cancellationToken)
        {
            var command = new SingleStringReadCommand(SicsClient, "XA1005");
            return command.ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Expects three reply fields and returns the third one unchanged as text.
        /// </summary>
        public async Task<string> GetTerminalMemoryBadDataBlocks(CancellationToken cancellationToken)
        {
            var command = new SingleReadCommand<string>(SicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }
                return data[2];
            }, "XA0001");
            return await command.ExecuteAsync(cancellationToken);
        }

        public Task<string> GetServiceCounter(CancellationToken cancellationToken)
        {
            var command = new SingleStringReadCommand(SicsClient, "XP0323");
            return command.ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Collects one tuple per four-field reply line, with the fourth field as Item1 and the
        /// third as Item2. A line of another length is skipped if its first field is "A" and
        /// otherwise aborts with a parse error.
        /// </summary>
        public async Task<Tuple<string, string>[]> GetMacAddressAsync(CancellationToken cancellationToken)
        {
            var macAddresses = new List<Tuple<string, string>>();

            var command = new ListReadCommand(SicsClient, data =>
            {
                if (data.Count != 4)
                {
                    if (data[0] == "A")
                    {
                        return;
                    }
                    throw new ResponseParsingException();
                }
                macAddresses.Add(new Tuple<string, string>(data[3], data[2]));
            }, "XU1006");
            await command.ExecuteAsync(cancellationToken);
            return macAddresses.ToArray();
        }

        public Task<decimal> GetElectricContactsTemperature(CancellationToken cancellationToken)
        {
            var command = new SingleDecimalReadCommand(SicsClient, "XP0163");
            return command.ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Sends WS without arguments as a probe: an accepted command means a door exists and a
        /// syntax error means none. Any other failure propagates.
        /// </summary>
        public async Task<bool> HasAutomatedDoor(CancellationToken cancellationToken)
        {
            try
            {
                var command = new StatusCommand(SicsClient, "WS");
                await command.ExecuteAsync(cancellationToken, true, false);
                return true;
            }
            catch (SyntaxErrorException)
            {
                return false;
            }
        }

        #region ParameterControlMode

        /// <summary>
        /// Sets the parameter control mode to <c>off</c>.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task SwitchParameterControlOff(CancellationToken cancellationToken)
        {
            await new StatusCommand(SicsClient, "XM1036")
                .AddArgument(0)
                .ExecuteAsync(cancellationToken, true, false);
        }

        #endregion

        #region Fan
        /// <summary>
        /// Sends XM1038 with 1 followed by the requested speed, passing the value on unchecked.
        /// </summary>
        public async Task SetFanSpeed(int fanSpeed, CancellationToken cancellationToken)
        {
            await new StatusCommand(SicsClient, "XM1038")
                .AddArgument(1)
                .AddArgument(fanSpeed)
                .ExecuteAsync(cancellationToken, true, false);
        }
        #endregion

        #region Inclinometer

        /// <summary>
        /// Opens the automated door of the dryer unit. As for <see cref="HasAutomatedDoor"/>, a syntax error means
        /// the analyzer has no automated door, so there is nothing to open.
        /// </summary>
        public async Task OpenDoor(CancellationToken cancellationToken)
        {
            try
            {
                // WS with argument 1 opens the door. Failures other than a syntax error propagate.
                await new StatusCommand(SicsClient, "WS").AddArgument(1).ExecuteAsync(cancellationToken, true, false);
            }
            catch (SyntaxErrorException)
            {
            }
        }

        /// <summary>
        /// Polls the inclinometer every 200 ms until it reports the expected status; a TimeoutException once the
        /// time is over (at least one reading is always taken).
        /// </summary>
        public Task GetInclinometerStatus(InclinometerStatus expectedStatus, int timeOutInMilliseconds, CancellationToken cancellationToken)
        {
            return PollInclinometerStatus(status => status != expectedStatus, timeOutInMilliseconds, cancellationToken);
        }

        /// <summary>
        /// Polls the inclinometer every 200 ms until its status is below the given one (e.g. below Error: the
        /// sensor reports no error); a TimeoutException once the time is over.
        /// </summary>
        public Task CheckInclinometerStatus(InclinometerStatus status, int timeOutInMilliseconds, CancellationToken cancellationToken)
        {
            // Polling stops as soon as the enum value is below the given status, so the result
            // depends on the enum's numeric order.
            return PollInclinometerStatus(current => current >= status, timeOutInMilliseconds, cancellationToken);
        }

        /// <summary>
        /// The shared loop reads the status, checks the elapsed counter, then waits 200 ms. Elapsed
        /// counts only the delays, not the time spent reading.
        /// </summary>
        private async Task PollInclinometerStatus(Func<InclinometerStatus, bool> keepPolling, int timeOutInMilliseconds, CancellationToken cancellationToken)
        {
            int elapsed = 0;
            InclinometerStatus current;
            do
            {
                current = await GetInclinometerStatus(cancellationToken);
                // The limit is checked after the read but before keepPolling. With 1000 ms, reads
                // at 0 to 1000 ms counted can end the loop, while the seventh read, at 1200 ms,
                // throws TimeoutException whatever its status.
                if (elapsed > timeOutInMilliseconds)
                {
                    throw new TimeoutException();
                }

                // The delay also runs after the read that matches, so a successful poll returns at
                // least 200 ms after that read.
                await Task.Delay(200, cancellationToken);
                elapsed += 200;
            }
            while (keepPolling(current));
        }

        #endregion

        #region Heater

        public Task<decimal> GetHeatingUnitTemperature(CancellationToken cancellationToken)
        {
            var command = new SingleDecimalReadCommand(SicsClient, "HA24");
            return command.ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// XM0028 with 1, the target temperature and 0 starts heating. StopHeaterTemperature sends
        /// the same command with 0 alone.
        /// </summary>
        public async Task StartHeaterTemperature(decimal temperature, CancellationToken cancellationToken)
        {
            await new StatusCommand(SicsClient, "XM0028")
                .AddArgument(1)
                .AddArgument(temperature)
                .AddArgument(0)
                .ExecuteAsync(cancellationToken, true, false);
        }

        public async Task StopHeaterTemperature(CancellationToken cancellationToken)
        {
            await new StatusCommand(SicsClient, "XM0028")
                .AddArgument(0)
                .ExecuteAsync(cancellationToken, true, false);
        }
        #endregion
    }
}
