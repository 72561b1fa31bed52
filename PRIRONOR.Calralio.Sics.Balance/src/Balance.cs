/*
 * Implements IBalance over an ISicsClient: each member builds a command object, adds arguments and
 * awaits ExecuteAsync with the caller's token. For reads it parses the reply fields in a lambda
 * that throws ResponseParsingException when the field count is wrong. Writes use StatusCommand;
 * reads use the single-value, generic or list read commands. Composite members such as
 * GetBalanceCondition, GetAdjustmentInfo and the profile methods send several commands in turn, so
 * an uncaught failure part-way ends the whole call. Mode reads and changes publish the mode
 * through the optional EventNotifier, and profile, calibration and MinWeigh edits load their
 * manager's entries before saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Sics.Balance
{
    /// <summary>
    /// A balance reached over SICS. Each member sends the balance's command for it; the families
    /// override what their balances answer in another way.
    /// </summary>
    public class Balance : IBalance
    {
        /// <summary>
        /// May be null; IsApprovedModel then answers false without sending any command.
        /// </summary>
        protected readonly IBalanceModelDecomposer _modelDecomposer;

        /// <summary>
        /// Only sicsClient is checked. The members here that use eventNotifier and builtInWeights
        /// test them for null first, so both may be omitted.
        /// </summary>
        public Balance(ISicsClient sicsClient, IBalanceModelDecomposer modelDecomposer, IEventNotifier eventNotifier, IBuiltInWeights builtInWeights, ICore core)
        {
            if (sicsClient == null)
            {
                throw new ArgumentNullException(nameof(sicsClient));
            }

            SicsClient = sicsClient;
            _modelDecomposer = modelDecomposer;
            EventNotifier = eventNotifier;
            BuiltInWeights = builtInWeights;
            Core = core;

            // The texts of the balance screens and of the device class file's "Balance:" keys.
            LocalizationManager.RegisterResourceManager(Text.ResourceManager, "Balance");
        }

        protected ISicsClient SicsClient { get; }

        protected IEventNotifier EventNotifier { get; }

        protected IBuiltInWeights BuiltInWeights { get; }

        protected ICore Core { get; }

        #region IDevice

        public Task<string> GetManufacturerAsync(CancellationToken cancellationToken)
        {
            // A fixed string; no command is sent, so this completes without touching the
            // connection.
            return Task.FromResult("Synerex Alnolor");
        }

        /// <summary>
        /// The base reads "I11" and returns the string the read command yields; families may
        /// override it.
        /// </summary>
        public virtual Task<string> GetModelNameAsync(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(SicsClient, "I11").ExecuteAsync(cancellationToken);
        }

        public virtual Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            // The same "I4" code that SetBalanceModeAsync expects as the answer after a restart.
            return new SingleStringReadCommand(SicsClient, "I4").ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Before disconnecting, a balance left in service mode asks whether to leave it.
        /// </summary>
        public async Task<UserInteraction> GetInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            // Short-circuit: the mode is only queried for the Disconnecting trigger, so other
            // triggers send nothing. Querying the mode also publishes it as the device state.
            if (trigger != InteractionTrigger.Disconnecting || await GetBalanceModeAsync(cancellationToken) != BalanceMode.Service)
            {
                return null;
            }

            return await GetExitServiceModeInteractionAsync(trigger, cancellationToken);
        }

        public Task<UserInteraction> GetExitServiceModeInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            // Builds the prompt without checking the mode, unlike GetInteractionAsync; it carries
            // only the localized message, whatever the trigger.
            return Task.FromResult(new UserInteraction { Message = Text.WantExitServiceMode });
        }

        public Task ExecuteInteractionAsync(InteractionTrigger trigger, UserInteraction interaction, CancellationToken cancellationToken)
        {
            // A confirmed interaction switches to user mode with waitForDeviceReady false, so this
            // returns once the mode command is answered rather than after a stable reading.
            return SetBalanceModeAsync(BalanceMode.User, cancellationToken, false);
        }

        #endregion

        #region Mode

        /// <summary>
        /// "XP0600": 0 user mode, 1 service mode. The mode is published as the device state.
        /// </summary>
        public virtual async Task<BalanceMode> GetBalanceModeAsync(CancellationToken cancellationToken)
        {
            int id = await new SingleIntReadCommand(SicsClient, "XP0600").ExecuteAsync(cancellationToken);
            // Any id other than 0, such as 1 or an unexpected 2, counts as service mode.
            var mode = id == 0 ? BalanceMode.User : BalanceMode.Service;
            // Publishing is skipped when no notifier was given.
            EventNotifier?.Publish(new DeviceStateInfoEvent { DeviceState = LocalizationManager.Translate(mode.GetKey()) });
            return mode;
        }

        /// <summary>
        /// The balance restarts into the mode and announces itself with "I4"; when asked, the
        /// reading is then awaited until it is stable in the load range.
        /// </summary>
        public virtual async Task SetBalanceModeAsync(BalanceMode mode, CancellationToken cancellationToken, bool waitForDeviceReady = true)
        {
            try
            {
                // The XP command set is unlocked first. If it refuses, the exception passes
                // through the catch below, which clears the published state and rethrows.
                await SicsClient.UnlockCommandSet(cancellationToken, CommandSet.Xp);
                // The 30000 ms timeout covers the restart before the "I4" answer arrives.
                await new StatusCommand(SicsClient, "XP0600", "I4") { TimeoutMs = 30000 }
                    .AddArgument(mode == BalanceMode.Service ? 1 : 0)
                    .ExecuteAsync(cancellationToken);
                // Published only after the mode command is answered, before the wait for a stable
                // reading.
                EventNotifier?.Publish(new DeviceStateInfoEvent { DeviceState = LocalizationManager.Translate(mode.GetKey()) });

                IWeightSample sample = null;
                // Trace: sample starts null, so with waitForDeviceReady true the first pass always
                // reads, and passes repeat until a reading is both in the load range and stable.
                // With waitForDeviceReady false the body never runs. Only cancellation or a
                // failing read ends a wait that never settles.
                while (waitForDeviceReady && (sample == null || sample.LoadRange != LoadRange.InLoadRange || !sample.IsStable))
                {
                    // The delay comes before each read, so the first reading is taken 200 ms after
                    // the mode command was answered.
                    await Task.Delay(200, cancellationToken);
                    sample = await new WeightCommand(SicsClient).ReadWeight(cancellationToken);
                }
            }
            catch (Exception)
            {
                // An empty event replaces the mode text already published, so a failure does not
                // leave a mode shown; the bare throw keeps the original stack.
                EventNotifier?.Publish(new DeviceStateInfoEvent());
                throw;
            }
        }

        /// <summary>
        /// A balance that refuses to open its service commands must be switched by hand.
        /// </summary>
        public virtual async Task<bool> IsManualSwitchingToServiceModeRequired(CancellationToken cancellationToken)
        {
            try
            {
                // Only CommandFailedException maps to true; any other error from the unlock
                // propagates to the caller.
                await SicsClient.UnlockCommandSet(cancellationToken, CommandSet.Xp);
                return false;
            }
            catch (CommandFailedException)
            {
                return true;
            }
        }

        public Task SwitchBalanceOnAsync(CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "PWR").AddArgument(1).ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Connector errors are only thrown when asked, since the balance drops the line while it
        /// restarts.
        /// </summary>
        public virtual async Task RestartAsync(CancellationToken cancellationToken, bool throwException = false)
        {
            try
            {
                // Allows 30000 ms for the answer. Only connector errors are filtered here; any
                // other exception always propagates.
                await new Xp0400Command(SicsClient) { TimeoutMs = 30000 }.ExecuteAsync(cancellationToken);
            }
            catch (Connector.ConnectorException)
            {
                // With throwException false, a connector error counts as a completed restart.
                if (throwException)
                {
                    throw;
                }
            }
        }

        public virtual Task RestartSoftwareAsync(CancellationToken cancellationToken)
        {
            // Uses the default throwException false, so connector errors during the restart are
            // swallowed.
            return RestartAsync(cancellationToken);
        }

        #endregion

        #region Weighing

        /// <summary>
        /// Taring needs a stable reading in the load range; otherwise the tare is cancelled.
        /// </summary>
        public virtual async Task TareAsyncWithException(CancellationToken cancellationToken)
        {
            // TimeoutMs is 300 * 1000 = 300000 ms, five minutes, for the "T" command and its
            // weight answer.
            var sample = await new WeightCommand(SicsClient, "T", "T") { TimeoutMs = 300 * 1000 }.ReadWeight(cancellationToken);
            // An answer that arrives but is unstable or out of the load range becomes
            // OperationCanceledException, so to a caller it looks like a cancellation.
            if (sample.LoadRange != LoadRange.InLoadRange || !sample.IsStable)
            {
                throw new OperationCanceledException();
            }
        }

        public Task TareAsync(CancellationToken cancellationToken)
        {
            // Same call, so the unstable or out-of-range case still throws here.
            return TareAsyncWithException(cancellationToken);
        }

        public Task ZeroAsync(CancellationToken cancellationToken)
        {
            // Also allowed 300000 ms, like the tare.
            return new StatusCommand(SicsClient, "Z") { TimeoutMs = 300 * 1000 }.ExecuteAsync(cancellationToken);
        }

        public Task SetBalanceToZeroAsync(CancellationToken cancellationToken)
        {
            return ZeroAsync(cancellationToken);
        }

        public Task ClearTareAsync(CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "TAC").ExecuteAsync(cancellationToken);
        }

        public Task<Weight> GetTareValueAsync(CancellationToken cancellationToken)
        {
            // ParseWeight expects a value and a unit after the code and returns them as a reading.
            return new SingleReadCommand<Weight>(SicsClient, ParseWeight, "TA").ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Presets the tare in gram; the balance answers with the tare it took.
        /// </summary>
        public Task<Weight> SetTareValueAsync(CancellationToken cancellationToken, Weight tareWeight)
        {
            var command = new SingleReadCommand<Weight>(SicsClient, ParseWeight, "TA");
            // Example: a tare of 12.5 g goes out as the unquoted argument " 12.5 g";
            // InvariantCulture keeps the decimal point whatever the PC's locale.
            command.AddArgumentNoQuotes(" " + tareWeight.Gram.ToString(CultureInfo.InvariantCulture) + " g");
            return command.ExecuteAsync(cancellationToken);
        }

        public Task<Weight> GetTestWeightAsync(CancellationToken cancellationToken)
        {
            // The test, adjustment and standard calibration weights all reuse ParseWeight, so each
            // expects exactly a value and a unit after the code.
            return new SingleReadCommand<Weight>(SicsClient, ParseWeight, "M20").ExecuteAsync(cancellationToken);
        }

        public Task<Weight> GetAdjustmentWeightAsync(CancellationToken cancellationToken)
        {
            return new SingleReadCommand<Weight>(SicsClient, ParseWeight, "M19").ExecuteAsync(cancellationToken);
        }

        public Task<Weight> GetStandardCalibrationWeightAsync(CancellationToken cancellationToken)
        {
            return new SingleReadCommand<Weight>(SicsClient, ParseWeight, "XP0215").ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// "M21" lists the units: index 0 the host unit, index 1 the display unit.
        /// </summary>
        public virtual async Task<Unit> GetUnitAsync(int index, CancellationToken cancellationToken)
        {
            // Gram is the result when no "M21" line carries the requested index.
            var unit = Unit.Gram;
            await new ListReadCommand(SicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }

                // Lines are matched by comparing the index as text, so "1" matches index 1. If
                // several lines share an index the last one wins, and a non-integer unit id throws
                // from int.Parse.
                if (data[1] == index.ToString(CultureInfo.InvariantCulture))
                {
                    unit = Converter.UnitFromId(int.Parse(data[2], CultureInfo.InvariantCulture));
                }
            }, "M21").ExecuteAsync(cancellationToken);
            return unit;
        }

        public virtual Task<Unit> GetHostUnitAsync(CancellationToken cancellationToken)
        {
            return GetUnitAsync(0, cancellationToken);
        }

        public virtual Task<Unit> GetDisplayUnitAsync(CancellationToken cancellationToken)
        {
            return GetUnitAsync(1, cancellationToken);
        }

        /// <summary>
        /// The unit the balance's capacity is defined in ("I2": model, capacity and unit).
        /// </summary>
        public async Task<Unit> GetDefinitionUnitAsync(CancellationToken cancellationToken)
        {
            var capacity = await GetBalanceMaxCapacityAndWeightUnitAsync(cancellationToken);
            // The unit text is wrapped as the reply fields S, 0 and the unit, so WeightParser
            // turns it into a Unit. For example, key "g" is parsed as "S 0 g" and its DisplayUnit
            // returned.
            return WeightParser.Parse(new Response("I2", new[] { "S", "0", capacity.Key })).DisplayUnit;
        }

        public async Task<decimal> GetBalanceMaxCapacityAsync(CancellationToken cancellationToken)
        {
            // Keeps only the capacity; the unit part of the pair is dropped.
            return (await GetBalanceMaxCapacityAndWeightUnitAsync(cancellationToken)).Value;
        }

        public async Task<KeyValuePair<string, decimal>> GetBalanceMaxCapacityAndWeightUnitAsync(CancellationToken cancellationToken)
        {
            string type = await new SingleStringReadCommand(SicsClient, "I2").ExecuteAsync(cancellationToken);
            // Example: an answer "Model 220 g" splits on spaces into three parts; the
            // second-to-last, "220", is the capacity and the last, "g", the unit. Counting from
            // the end lets a model text with spaces still parse. Fewer than three parts, or a
            // non-numeric second-to-last part, throws.
            string[] parts = type.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            decimal capacity;
            if (parts.Length < 3 || !decimal.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out capacity))
            {
                throw new ResponseParsingException("No capacity in " + type);
            }

            return new KeyValuePair<string, decimal>(parts[parts.Length - 1], capacity);
        }

        #endregion

        #region Identification

        public virtual Task<string> GetHardwareIdentification(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(SicsClient, "XM0007").ExecuteAsync(cancellationToken);
        }

        public virtual async Task<bool> IsApprovedModel(CancellationToken cancellationToken)
        {
            // A null decomposer gives false without sending "I11"; otherwise the model name is
            // read and judged by the decomposer.
            return _modelDecomposer != null && _modelDecomposer.IsApprovedModel(await GetModelNameAsync(cancellationToken));
        }

        public virtual Task<string> GetCellIdAsync(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(SicsClient, "XP0305").ExecuteAsync(cancellationToken);
        }

        public Task<string> GetAnalogPcbacId(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(SicsClient, "XP0362").ExecuteAsync(cancellationToken);
        }

        public Task<string> GetLoadCellMaterialNumberAsync(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(SicsClient, "XP0307").ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// The quality code is the third part of the balance's type definition number.
        /// </summary>
        public async Task<uint> GetQualityCodeAsync(CancellationToken cancellationToken)
        {
            var tdnr = await new I14Reader().GetBalanceTdnrAsync(SicsClient, cancellationToken);
            // A null result means the reader found no type definition number in the answer.
            if (tdnr == null)
            {
                throw new ResponseParsingException("The balance reports no type definition number.");
            }

            return (uint)tdnr.QualityCode;
        }

        /// <summary>
        /// "I14 3": the software version of each component, named by its role ("I14 0").
        /// </summary>
        public virtual async Task<Tuple<string, string>[]> GetSoftwareVersionListAsync(CancellationToken cancellationToken)
        {
            var reader = new I14Reader();
            var roles = await reader.GetDeviceIdentifiersAsync(SicsClient, cancellationToken);
            var versions = await reader.GetBridgeTerminalOptionSoftwareVersionAsync(SicsClient, cancellationToken);
            // Zip pairs roles and versions by position and stops at the shorter list, so extra
            // entries on either side are dropped.
            return roles.Zip(versions, (role, version) => new Tuple<string, string>(role, version)).ToArray();
        }

        public List<List<string>> GetAllI14Entries()
        {
            // Unlike the other I14Reader calls, this one is given no client and no token.
            return new I14Reader().GetAllI14Entries();
        }

        /// <summary>
        /// "XP0306" gives the production date (day, month, year), "XP0314" the family cluster.
        /// </summary>
        public async Task<IBalanceProductionInfo> GetProductionInfo(CancellationToken cancellationToken)
        {
            var date = await new SingleReadCommand<DateTime>(SicsClient, data =>
            {
                if (data.Count != 4)
                {
                    throw new ResponseParsingException();
                }

                // data[1] is the day, data[2] the month and data[3] the year, reordered into
                // DateTime(year, month, day); an impossible combination or a non-numeric field
                // throws.
                return new DateTime(int.Parse(data[3], CultureInfo.InvariantCulture), int.Parse(data[2], CultureInfo.InvariantCulture), int.Parse(data[1], CultureInfo.InvariantCulture));
            }, "XP0306").ExecuteAsync(cancellationToken);
            // Sent only after the date was read, so a failing date read stops before the cluster
            // request.
            string cluster = await new SingleStringReadCommand(SicsClient, "XP0314").ExecuteAsync(cancellationToken);
            return new BalanceProductionInfo { ProductionDate = date, FamiliyCluster = cluster };
        }

        #endregion

        #region Condition

        /// <summary>
        /// The mode, the inclination, the load cell temperature (when the balance tells it) and the
        /// weighing settings: "M01" weighing mode, "M02" environment, "M03" auto zero, "M29" value
        /// release and "M23" readability.
        /// </summary>
        public virtual async Task<IBalanceCondition> GetBalanceCondition(CancellationToken cancellationToken)
        {
            // Reads run in sequence: the mode (which also publishes it), the inclination, the
            // temperature, then five settings. A failure in any of them except the temperature
            // throws out of the whole call.
            var mode = await GetBalanceModeAsync(cancellationToken);
            var inclination = await GetInclinationState(cancellationToken);
            var temperatures = new List<decimal>();
            // A balance that answers the temperature command with a failure or a syntax error
            // yields an empty temperature list; any other exception still propagates.
            try
            {
                temperatures.Add(await GetLoadCellTemperature(cancellationToken));
            }
            catch (CommandFailedException)
            {
            }
            catch (SyntaxErrorException)
            {
            }

            // The initializer's awaits run top to bottom, so "M01", "M02", "M03", "M29" and then
            // "M23" are sent in that order.
            var weighingSetting = new WeighingSetting
            {
                WeighingMode = Converter.WeighingModeFromId(await ReadSettingAsync("M01", cancellationToken)),
                EnvironmentMode = Converter.EnvironmentalConditionFromId(await ReadSettingAsync("M02", cancellationToken)),
                AutoZero = Converter.AutoZeroStateFromId(await ReadSettingAsync("M03", cancellationToken)),
                ValueRelease = Converter.WeighingValueReleaseFromId(await ReadSettingAsync("M29", cancellationToken)),
                Readability = await GetReadability(cancellationToken)
            };
            return new BalanceCondition(mode, inclination, temperatures, weighingSetting);
        }

        public async Task<Readability> GetReadability(CancellationToken cancellationToken)
        {
            return Converter.ReadabilityFromId(await ReadSettingAsync("M23", cancellationToken));
        }

        /// <summary>
        /// "XP1801 26": the second value is the load cell temperature.
        /// </summary>
        public virtual Task<decimal> GetLoadCellTemperature(CancellationToken cancellationToken)
        {
            var command = new SingleDecimalReadCommandSecondValue(SicsClient, "XP1801");
            command.AddArgument(26);
            return command.ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// "I28": 0 in the working range, 1 near its edge, 2 outside it, 3 in the levelling range.
        /// </summary>
        public virtual Task<InclinationState> GetInclinationState(CancellationToken cancellationToken)
        {
            return new SingleReadCommand<InclinationState>(SicsClient, data =>
            {
                // A reply without exactly one field after the code maps to null and falls into the
                // default, which throws.
                switch (data.Count == 2 ? data[1] : null)
                {
                    case "0":
                        return InclinationState.InWorkingRange;
                    case "1":
                        return InclinationState.NearOutOfWorkingRange;
                    case "2":
                        return InclinationState.OutsideOfWorkingRange;
                    case "3":
                        return InclinationState.InLevelingRange;
                    default:
                        throw new ResponseParsingException();
                }
            }, "I28").ExecuteAsync(cancellationToken);
        }

        public Task<InclinometerStatus> GetInclinometerStatus(CancellationToken cancellationToken)
        {
            return new SingleReadCommand<InclinometerStatus>(SicsClient, data =>
            {
                int status;
                // The integer is cast to InclinometerStatus without a range check, so a number the
                // enum does not name still becomes a value.
                if (data.Count != 2 || !int.TryParse(data[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out status))
                {
                    throw new ResponseParsingException();
                }

                return (InclinometerStatus)status;
            }, "XP0609").ExecuteAsync(cancellationToken);
        }

        public Task SetInclinometerCommand(InclinometerCommand operation, CancellationToken cancellationToken, int timeOutInMilliseconds = 0)
        {
            var command = new StatusCommand(SicsClient, "XP0609").AddArgument(operation);
            // Zero or a negative value keeps the command's default timeout.
            if (timeOutInMilliseconds > 0)
            {
                command.TimeoutMs = timeOutInMilliseconds;
            }

            return command.ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// The states of the adjustments: "XP0207" production linearization, "XP0216" standard
        /// calibration (only with built-in weights), "XP0208" production and "XP0209" user
        /// calibration. A state the balance does not tell stays not readable.
        /// </summary>
        public virtual async Task<IAdjustmentInfo> GetAdjustmentInfo(CancellationToken cancellationToken)
        {
            // Each state goes through ReadAdjustmentStateAsync, so a refused or garbled answer
            // becomes NotReadable instead of failing the whole call.
            var info = new AdjustmentInfo
            {
                ProductionLinearization = await ReadAdjustmentStateAsync("XP0207", cancellationToken),
                StandardCalibration = BuiltInWeights != null && !BuiltInWeights.HasBuiltInWeights
                    ? AdjustmentState.NotApplicable
                    : await ReadAdjustmentStateAsync("XP0216", cancellationToken),
                ProductionCalibration = await ReadAdjustmentStateAsync("XP0208", cancellationToken),
                UserCalibration = await ReadAdjustmentStateAsync("XP0209", cancellationToken)
            };
            return info;
        }

        #endregion

        #region Settings

        public async Task<IList<Readability>> GetReadabilities(CancellationToken cancellationToken)
        {
            // Each list reader here sends one integer query and leaves turning that integer into
            // the list to the matching static helper.
            return Readabilities.GetReadabilities(await new SingleIntReadCommand(SicsClient, "XP0959").ExecuteAsync(cancellationToken));
        }

        public virtual async Task<IList<WeighingMode>> GetWeighingModesAsync(CancellationToken cancellationToken)
        {
            return WeighingModes.GetWeighingModes(await new SingleIntReadCommand(SicsClient, "XP0348").ExecuteAsync(cancellationToken));
        }

        public virtual async Task<IList<EnvironmentMode>> GetEnvironmentModesAsync(CancellationToken cancellationToken)
        {
            return EnvironmentModes.GetEnvironmentModes(await new SingleIntReadCommand(SicsClient, "XP0371").ExecuteAsync(cancellationToken));
        }

        public virtual async Task<IList<ValueRelease>> GetValueReleasesAsync(CancellationToken cancellationToken)
        {
            return ValueReleases.GetValueReleases(await new SingleIntReadCommand(SicsClient, "XP0372").ExecuteAsync(cancellationToken));
        }

        /// <summary>
        /// Older firmware tells the same lists through the same commands.
        /// </summary>
        public Task<IList<WeighingMode>> GetWeighingModesOldAsync(CancellationToken cancellationToken)
        {
            return GetWeighingModesAsync(cancellationToken);
        }

        public Task<IList<EnvironmentMode>> GetEnvironmentModesOldAsync(CancellationToken cancellationToken)
        {
            return GetEnvironmentModesAsync(cancellationToken);
        }

        public Task<IList<ValueRelease>> GetValueReleasesOldAsync(CancellationToken cancellationToken)
        {
            return GetValueReleasesAsync(cancellationToken);
        }

        /// <summary>
        /// "XP0312" lists the languages the balance offers (id and name).
        /// </summary>
        public async Task<IEnumerable<Language>> GetSupportedLanguagesAsync(CancellationToken cancellationToken)
        {
            var languages = new List<Language>();
            await new ListReadCommand(SicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }

                // A non-numeric id throws from int.Parse and aborts the whole list.
                languages.Add(new Language(int.Parse(data[1], CultureInfo.InvariantCulture), data[2]));
            }, "XP0312").ExecuteAsync(cancellationToken);
            return languages;
        }

        public virtual async Task<Language> GetFactoryLanguageAsync(CancellationToken cancellationToken)
        {
            int id = await new SingleIntReadCommand(SicsClient, "XP0313").ExecuteAsync(cancellationToken);
            // Two commands are sent, "XP0313" and then "XP0312". Single throws if the factory id
            // matches no listed language or more than one.
            return (await GetSupportedLanguagesAsync(cancellationToken)).Single(language => language.Id == id);
        }

        public virtual Task SetFactoryLanguageAsync(Language language, CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XP0313").AddArgument(language.Id).ExecuteAsync(cancellationToken);
        }

        public async Task<ServiceMenuLock> GetServiceMenuLockAsync(CancellationToken cancellationToken)
        {
            // The integer answer is cast straight to ServiceMenuLock.
            return (ServiceMenuLock)await new SingleIntReadCommand(SicsClient, "XM1039").ExecuteAsync(cancellationToken);
        }

        public Task SetServiceMenuLockAsync(ServiceMenuLock serviceMenuLock, CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XM1039").AddArgument(serviceMenuLock).ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Reminder and interval use the same code for reading and writing: an integer answer when
        /// read, one integer argument when written.
        /// </summary>
        public Task<int> GetServiceReminder(CancellationToken cancellationToken)
        {
            return new SingleIntReadCommand(SicsClient, "XM1022").ExecuteAsync(cancellationToken);
        }

        public Task SetServiceReminder(int serviceReminder, CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XM1022").AddArgument(serviceReminder).ExecuteAsync(cancellationToken);
        }

        public Task<int> GetServiceInterval(CancellationToken cancellationToken)
        {
            return new SingleIntReadCommand(SicsClient, "XM1023").ExecuteAsync(cancellationToken);
        }

        public Task SetServiceInterval(int serviceInterval, CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XM1023").AddArgument(serviceInterval).ExecuteAsync(cancellationToken);
        }

        public Task Beep(int variant, CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XM1040").AddArgument(variant).ExecuteAsync(cancellationToken);
        }

        public Task SetBeepVolume(int volume, CancellationToken cancellationToken)
        {
            // "XM1041" is likewise read and written with the same code; the volume range is left
            // to the balance.
            return new StatusCommand(SicsClient, "XM1041").AddArgument(volume).ExecuteAsync(cancellationToken);
        }

        public Task<int> GetBeepVolume(CancellationToken cancellationToken)
        {
            return new SingleIntReadCommand(SicsClient, "XM1041").ExecuteAsync(cancellationToken);
        }

        public Task<int> GetSelectableAdjustmentConfiguration(CancellationToken cancellationToken)
        {
            return new SingleIntReadCommand(SicsClient, "XP0210").ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// "XP1700 97": 1 once the linearization reading is stable.
        /// </summary>
        public async Task<double> GetStabilityFromBlock97(CancellationToken cancellationToken)
        {
            // Reads block 97 through ReadBlockAsync and converts the decimal to double.
            return (double)await ReadBlockAsync(97, cancellationToken);
        }

        public Task<decimal> GetBlockSevenValue(CancellationToken cancellationToken)
        {
            return ReadBlockAsync(7, cancellationToken);
        }

        public Task SetBlockSevenValuesAsync(List<double> blockSevenValues, CancellationToken cancellationToken)
        {
            // Block 7 is written as "XP1700 7" followed by every value in list order; an empty
            // list sends just the block number.
            var command = new StatusCommand(SicsClient, "XP1700").AddArgument(7);
            foreach (double value in blockSevenValues)
            {
                command.AddArgument(value);
            }

            return command.ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// "XP0706" tells the pages of the balance's EAROM whose checksum is wrong.
        /// </summary>
        public async Task<List<int>> GetCorruptEaromPages(CancellationToken cancellationToken)
        {
            // The first field is skipped, since values start at index 1 as in the other parsers.
            // Each remaining field is a page number, a reply with none gives an empty list, and a
            // non-numeric field throws.
            return (await new SingleReadCommand<List<int>>(SicsClient,
                data => data.Skip(1).Select(page => int.Parse(page, CultureInfo.InvariantCulture)).ToList(), "XP0706").ExecuteAsync(cancellationToken));
        }

        public Task FormatCorruptEaromPages(List<int> corruptEaromPages, CancellationToken cancellationToken)
        {
            var command = new StatusCommand(SicsClient, "XP0706");
            // Each page becomes one argument; an empty list sends the code alone, the same request
            // GetCorruptEaromPages sends.
            foreach (int page in corruptEaromPages)
            {
                command.AddArgument(page);
            }

            return command.ExecuteAsync(cancellationToken);
        }

        #endregion

        #region Weighing profiles and MinWeigh

        /// <summary>
        /// The balance's tolerance profiles: name, whether it is the default profile, and its
        /// weighing settings (auto zero true when it is off).
        /// </summary>
        public async Task<Tuple<List<string>, List<bool>, List<WeighingMode>, List<EnvironmentMode>, List<ValueRelease>, List<bool>, List<Readability>>> GetWeighingProfiles(CancellationToken cancellationToken, bool ignoreException = true)
        {
            var manager = new ToleranceProfileManager(SicsClient);
            try
            {
                // With ignoreException, the default, a failed load is swallowed and whatever
                // profiles the manager holds are returned, possibly none; with false the error
                // reaches the caller.
                await manager.LoadToleranceProfiles(cancellationToken);
            }
            catch (Exception) when (ignoreException)
            {
            }

            var profiles = manager.ToleranceProfiles;
            // The seven lists are parallel: index i of each belongs to the same profile, in the
            // manager's order.
            return Tuple.Create(
                profiles.Select(p => p.Name).ToList(),
                profiles.Select(p => p.IsDefault).ToList(),
                profiles.Select(p => p.WeighingSetting.WeighingMode).ToList(),
                profiles.Select(p => p.WeighingSetting.EnvironmentMode).ToList(),
                profiles.Select(p => p.WeighingSetting.ValueRelease).ToList(),
                profiles.Select(p => p.WeighingSetting.AutoZero == AutoZero.Off).ToList(),
                profiles.Select(p => p.WeighingSetting.Readability).ToList());
        }

        public async Task SetWeighingProfiles(ObservableCollection<string> name, ObservableCollection<bool> isEnabled, ObservableCollection<WeighingMode> wM,
            ObservableCollection<EnvironmentMode> eM, ObservableCollection<ValueRelease> vR, ObservableCollection<bool> aZ, ObservableCollection<Readability> readability,
            CancellationToken cancellationToken, int index, bool withIndex = false)
        {
            // Loads the current profiles first. There is no ignoreException option here, so a
            // failed load throws before anything is written.
            var manager = new ToleranceProfileManager(SicsClient);
            await manager.LoadToleranceProfiles(cancellationToken);
            var profiles = manager.ToleranceProfiles.ToList();
            // Walks profiles by position up to the shorter of the balance's profile count and
            // name.Count. The other six lists must hold at least as many entries as name, or
            // indexing throws.
            for (int i = 0; i < profiles.Count && i < name.Count; i++)
            {
                // With withIndex only the profile at index is written; otherwise index is not
                // consulted.
                if (withIndex && i != index)
                {
                    continue;
                }

                var profile = (ToleranceProfile)profiles[i];
                profile.Name = name[i];
                profile.IsDefault = isEnabled[i];
                // The auto-zero flag is inverted back, true meaning Off, matching
                // GetWeighingProfiles, so a read-then-write round trip keeps the setting.
                profile.WeighingSetting = new WeighingSetting
                {
                    WeighingMode = wM[i],
                    EnvironmentMode = eM[i],
                    ValueRelease = vR[i],
                    AutoZero = aZ[i] ? AutoZero.Off : AutoZero.On,
                    Readability = readability[i]
                };
                // Each profile is saved on its own, so a failure part-way leaves earlier profiles
                // written.
                await manager.SaveToleranceProfileAsync(profile, cancellationToken);
            }
        }

        /// <summary>
        /// Per tolerance profile: its id, the certificate and dates of its calibration (1 January
        /// 1970, not set, without one), and the smallest net weight of its first MinWeigh entry with that entry's unit.
        /// </summary>
        public async Task<Tuple<List<uint>, List<string>, List<DateTime>, List<DateTime>, List<decimal?>, List<Unit>>> GetCalibrationAndMinWeighSettings(CancellationToken cancellationToken)
        {
            var (profiles, calibrations, minWeighs) = await LoadProfilesAsync(cancellationToken);

            // Six parallel lists, one entry per profile in the manager's order.
            var result = Tuple.Create(new List<uint>(), new List<string>(), new List<DateTime>(), new List<DateTime>(), new List<decimal?>(), new List<Unit>());
            foreach (var profile in profiles.ToleranceProfiles)
            {
                // FirstOrDefault lets a profile without a matching calibration or MinWeigh entry
                // still get a row, filled with the fallbacks below.
                var calibration = calibrations.Calibrations.FirstOrDefault(c => c.Id == profile.CalibrationId);
                var minWeigh = minWeighs.MinWeighSettingsCollection.FirstOrDefault(m => m.ToleranceProfileId == profile.Id);
                result.Item1.Add((uint)profile.Id);
                // Null for a profile that has no calibration.
                result.Item2.Add(calibration?.CertificateId);
                result.Item3.Add(calibration?.CalibrationDate ?? new DateTime(1970, 1, 1));
                result.Item4.Add(calibration?.NextCalibrationDueDate ?? new DateTime(1970, 1, 1));
                // The MinWeigh value is converted to decimal; without an entry the weight is null
                // and the unit defaults to gram.
                result.Item5.Add(minWeigh == null ? (decimal?)null : (decimal)minWeigh.MinWeighValue);
                result.Item6.Add(minWeigh?.MinWeighUnit ?? Unit.Gram);
            }

            return result;
        }

        public async Task SetCalibrationAndMinWeighSettings(ObservableCollection<string> certificateId, ObservableCollection<DateTime> actCalibrationDate,
            ObservableCollection<DateTime> nextCalibrationDate, ObservableCollection<decimal?> smallestNetWeight, Unit smallestNetWeightUnit,
            CancellationToken cancellationToken, int index, bool withIndex = false)
        {
            var (profiles, calibrations, minWeighs) = await LoadProfilesAsync(cancellationToken);

            var list = profiles.ToleranceProfiles.ToList();
            // Bounded by the shorter of the profile list and certificateId; the other lists must
            // be at least as long as certificateId.
            for (int i = 0; i < list.Count && i < certificateId.Count; i++)
            {
                if (withIndex && i != index)
                {
                    continue;
                }

                var calibration = calibrations.Calibrations.FirstOrDefault(c => c.Id == list[i].CalibrationId);
                // A profile without a calibration skips the calibration write but can still update
                // its MinWeigh entry.
                if (calibration != null)
                {
                    calibration.CertificateId = certificateId[i];
                    calibration.CalibrationDate = actCalibrationDate[i];
                    calibration.NextCalibrationDueDate = nextCalibrationDate[i];
                    await calibrations.SaveCalibrationAsync(calibration, cancellationToken);
                }

                var minWeigh = (MinWeighSettings)minWeighs.MinWeighSettingsCollection.FirstOrDefault(m => m.ToleranceProfileId == list[i].Id);
                // A null smallest weight leaves the MinWeigh entry unchanged. A value replaces
                // both weight and unit, and the one unit given is applied to every profile
                // written.
                if (minWeigh != null && smallestNetWeight[i].HasValue)
                {
                    minWeigh.MinWeighValue = (double)smallestNetWeight[i].Value;
                    minWeigh.MinWeighUnit = smallestNetWeightUnit;
                    await minWeighs.SaveMinweighEntryAsync(minWeigh, cancellationToken);
                }
            }
        }

        /// <summary>
        /// "XP0351": one line per MinWeigh method with its index, name and test parameters.
        /// </summary>
        public virtual async Task<Dictionary<int, Tuple<string, string>>> GetMinWeighMethodsListAsync(CancellationToken cancellationToken)
        {
            var methods = new Dictionary<int, Tuple<string, string>>();
            await new ListReadCommand(SicsClient, data =>
            {
                if (data.Count != 4)
                {
                    throw new ResponseParsingException();
                }

                // Keyed by method index; a repeated index keeps the last line.
                methods[int.Parse(data[1], CultureInfo.InvariantCulture)] = Tuple.Create(data[2], data[3]);
            }, "XP0351").ExecuteAsync(cancellationToken);
            return methods;
        }

        public virtual async Task<Tuple<string, string>> GetMinWeighMethodAsync(int methodIndex, CancellationToken cancellationToken)
        {
            Tuple<string, string> method;
            // Null when the method index is not listed.
            return (await GetMinWeighMethodsListAsync(cancellationToken)).TryGetValue(methodIndex, out method) ? method : null;
        }

        public virtual async Task<Tuple<string, string>[]> GetMinWeighNameAndTestParametersListAsync(CancellationToken cancellationToken)
        {
            // Ordered by method index, so the array position is not the method number when indices
            // have gaps: methods 1 and 3 land at positions 0 and 1.
            return (await GetMinWeighMethodsListAsync(cancellationToken)).OrderBy(m => m.Key).Select(m => m.Value).ToArray();
        }

        /// <summary>
        /// "XP0349": one line per method and range with the tare and the smallest net weight.
        /// </summary>
        public virtual async Task<Dictionary<int, Dictionary<int, Tuple<string, string>>>> GetMinWeighLimitsListAsync(CancellationToken cancellationToken)
        {
            var limits = new Dictionary<int, Dictionary<int, Tuple<string, string>>>();
            await new ListReadCommand(SicsClient, data =>
            {
                if (data.Count != 5)
                {
                    throw new ResponseParsingException();
                }

                int method = int.Parse(data[1], CultureInfo.InvariantCulture);
                // The inner map for a method is created on its first line; a later line for the
                // same method and range overwrites the earlier one.
                if (!limits.ContainsKey(method))
                {
                    limits[method] = new Dictionary<int, Tuple<string, string>>();
                }

                limits[method][int.Parse(data[2], CultureInfo.InvariantCulture)] = Tuple.Create(data[3], data[4]);
            }, "XP0349").ExecuteAsync(cancellationToken);
            return limits;
        }

        public virtual async Task<Dictionary<int, Tuple<string, string>>> GetMinWeighLimitsAsync(int methodIndex, CancellationToken cancellationToken)
        {
            Dictionary<int, Tuple<string, string>> limits;
            // An unlisted method gives an empty map, not null, unlike GetMinWeighMethodAsync.
            return (await GetMinWeighLimitsListAsync(cancellationToken)).TryGetValue(methodIndex, out limits) ? limits : new Dictionary<int, Tuple<string, string>>();
        }

        public virtual async Task<Tuple<string, string>[]> GetMinWeighSettingsListAsync(CancellationToken cancellationToken)
        {
            // Flattens every method's ranges in dictionary enumeration order. Each item pairs the
            // tare with "tare, smallest": tare "10" and smallest "0.5" give ("10", "10, 0.5").
            return (await GetMinWeighLimitsListAsync(cancellationToken)).SelectMany(method => method.Value)
                .Select(range => Tuple.Create(range.Value.Item1, range.Value.Item1 + ", " + range.Value.Item2)).ToArray();
        }

        /// <summary>
        /// "XP0353 m": the method's weighing mode (type 0), environment (1) and auto zero (2);
        /// "XP0357" the value release, which all methods share.
        /// </summary>
        public virtual async Task<WeighingSetting> GetMinWeighWeighingParametersAsync(int methodIndex, CancellationToken cancellationToken)
        {
            // Readability stays at its default, since only weighing mode, environment, auto zero
            // and value release are read.
            var setting = new WeighingSetting();
            await new ListReadCommand(SicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }

                int value = int.Parse(data[2], CultureInfo.InvariantCulture);
                // A type other than 0, 1 or 2 throws; a type missing from the reply leaves that
                // setting at WeighingSetting's default.
                switch (data[1])
                {
                    case "0":
                        setting.WeighingMode = Converter.WeighingModeFromId(value);
                        break;
                    case "1":
                        setting.EnvironmentMode = Converter.EnvironmentalConditionFromId(value);
                        break;
                    case "2":
                        setting.AutoZero = Converter.AutoZeroStateFromId(value);
                        break;
                    default:
                        throw new ResponseParsingException();
                }
            }, "XP0353").AddArgument(methodIndex).ExecuteAsync(cancellationToken);
            // Sent after the list read, as a second command.
            setting.ValueRelease = Converter.WeighingValueReleaseFromId(await new SingleIntReadCommand(SicsClient, "XP0357").ExecuteAsync(cancellationToken));
            return setting;
        }

        public virtual async Task<Dictionary<int, WeighingSetting>> GetMinWeighWeighingParametersListAsync(CancellationToken cancellationToken)
        {
            var settings = new Dictionary<int, WeighingSetting>();
            // Sends one "XP0351" list, then one "XP0353" and one "XP0357" per method; three
            // methods send seven commands in all.
            foreach (int method in (await GetMinWeighMethodsListAsync(cancellationToken)).Keys)
            {
                settings[method] = await GetMinWeighWeighingParametersAsync(method, cancellationToken);
            }

            return settings;
        }

        public virtual Task SaveMinWeighParametersAsync(int methodIndex, string methodName, string testParameters, CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XP0351").AddArgument(methodIndex).AddArgument(methodName).AddArgument(testParameters).ExecuteAsync(cancellationToken);
        }

        public virtual Task SaveMinWeighSettingsAsync(int methodIndex, int rangeIndex, decimal tareValue, decimal smallestNetWeight, CancellationToken cancellationToken)
        {
            // Arguments go as method, range, tare and smallest net weight, the same field order
            // GetMinWeighLimitsListAsync reads from "XP0349" lines.
            return new StatusCommand(SicsClient, "XP0349").AddArgument(methodIndex).AddArgument(rangeIndex).AddArgument(tareValue).AddArgument(smallestNetWeight)
                .ExecuteAsync(cancellationToken);
        }

        public virtual async Task SaveMinWeighWeighingParametersAsync(int methodIndex, WeighingSetting weighingSettings, CancellationToken cancellationToken)
        {
            // The array position is the type number: 0 weighing mode, 1 environment, 2 auto zero,
            // as GetMinWeighWeighingParametersAsync reads them.
            int[] values =
            {
                Converter.IdFromWeighingMode(weighingSettings.WeighingMode),
                Converter.IdFromEnvironmentalCondition(weighingSettings.EnvironmentMode),
                Converter.IdFromAutoZeroState(weighingSettings.AutoZero)
            };
            for (int type = 0; type < values.Length; type++)
            {
                // One command per type; for method 2 this sends "XP0353 2 0 …", "XP0353 2 1 …" and
                // "XP0353 2 2 …", stopping at the first failure.
                await new StatusCommand(SicsClient, "XP0353").AddArgument(methodIndex).AddArgument(type).AddArgument(values[type]).ExecuteAsync(cancellationToken);
            }

            // Written last, so a failed type write above ends the call before the value release is
            // sent.
            await new StatusCommand(SicsClient, "XP0357").AddArgument(Converter.IdFromWeighingValueRelease(weighingSettings.ValueRelease)).ExecuteAsync(cancellationToken);
        }

        public virtual Task SetMinWeighMethod(int methodNumber, CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XP0352").AddArgument(methodNumber).ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// "XP0350": the date the MinWeigh test is next due (day, month, year); "I17" reads it.
        /// </summary>
        public virtual Task SaveDueDateAsync(DateTime dueDateTime, CancellationToken cancellationToken)
        {
            // Sent as day, month and year, the order GetMinWeighNextTestDateAsync reads back from
            // "I17".
            return new StatusCommand(SicsClient, "XP0350").AddArgument(dueDateTime.Day).AddArgument(dueDateTime.Month).AddArgument(dueDateTime.Year)
                .ExecuteAsync(cancellationToken);
        }

        public virtual Task<DateTime> GetMinWeighNextTestDateAsync(CancellationToken cancellationToken)
        {
            return new SingleReadCommand<DateTime>(SicsClient, data =>
            {
                if (data.Count != 4)
                {
                    throw new ResponseParsingException();
                }

                // Same layout as the production date: data[1] day, data[2] month, data[3] year,
                // and a bad field throws.
                return new DateTime(int.Parse(data[3], CultureInfo.InvariantCulture), int.Parse(data[2], CultureInfo.InvariantCulture), int.Parse(data[1], CultureInfo.InvariantCulture));
            }, "I17").ExecuteAsync(cancellationToken);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The tolerance profiles with the calibrations and MinWeigh entries they refer to.
        /// </summary>
        private async Task<(ToleranceProfileManager, CalibrationManager, MinWeighSettingsManager)> LoadProfilesAsync(CancellationToken cancellationToken)
        {
            var profiles = new ToleranceProfileManager(SicsClient);
            // The loads run one after another in this order and each must succeed; the managers
            // keep their entries for the lookups and saves the callers make.
            await profiles.LoadToleranceProfiles(cancellationToken);
            var calibrations = new CalibrationManager(SicsClient);
            await calibrations.LoadCalibrations(cancellationToken);
            var minWeighs = new MinWeighSettingsManager(SicsClient);
            await minWeighs.LoadMinWeighSettingsCollectionAsync(cancellationToken);
            return (profiles, calibrations, minWeighs);
        }

        /// <summary>
        /// A weight answer "A value unit" read as a stable reading in the load range.
        /// </summary>
        private static Weight ParseWeight(IReadOnlyList<string> data)
        {
            if (data.Count != 3)
            {
                throw new ResponseParsingException();
            }

            // The value and unit are wrapped as the fields S, value and unit, so WeightParser
            // returns its Reading. A "TA" reply with "100.0" and "g" parses as "S 100.0 g",
            // whatever the reply code was.
            return WeightParser.Parse(new Response("S", new[] { "S", data[1], data[2] })).Reading;
        }

        private Task<int> ReadSettingAsync(string requestCode, CancellationToken cancellationToken)
        {
            return new SingleIntReadCommand(SicsClient, requestCode).ExecuteAsync(cancellationToken);
        }

        private Task<decimal> ReadBlockAsync(int block, CancellationToken cancellationToken)
        {
            // The block number is the only argument: block 7 sends "XP1700 7", block 97 "XP1700
            // 97".
            var command = new SingleDecimalReadCommand(SicsClient, "XP1700");
            command.AddArgument(block);
            return command.ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// "0" not adjusted, "1" adjusted; a state the balance cannot tell is not readable.
        /// </summary>
        private async Task<AdjustmentState> ReadAdjustmentStateAsync(string requestCode, CancellationToken cancellationToken)
        {
            try
            {
                var command = new SingleReadCommand<AdjustmentState>(SicsClient, data =>
                {
                    // Exactly three fields are expected, and the state is the last of them,
                    // data[2].
                    switch (data.Count == 3 ? data[2] : null)
                    {
                        case "0":
                            return AdjustmentState.NotAdjusted;
                        case "1":
                            return AdjustmentState.Adjusted;
                        default:
                            throw new ResponseParsingException();
                    }
                }, requestCode);
                // Every adjustment code is sent with argument 0.
                command.AddArgument(0);
                return await command.ExecuteAsync(cancellationToken);
            }
            catch (Exception e) when (e is CommandFailedException || e is SyntaxErrorException || e is ResponseParsingException)
            {
                // Only these three errors become NotReadable; any other exception still throws to
                // the caller.
                return AdjustmentState.NotReadable;
            }
        }

        #endregion
    }
}
