/*
 * Adapts the compact balance base to this balance family by sending SICS commands over the shared
 * SicsClient. Each query builds a read or status command, checks the reply's field count in a
 * lambda and maps the numeric codes to enum values. Reading or setting the balance mode publishes
 * a DeviceStateInfoEvent with the translated mode name on success, or with a null state before the
 * error is rethrown. GetBalanceCondition combines the mode, a fixed inclination and four
 * weighing-setting reads into one BalanceCondition, with per-setting fallbacks for failed reads.
 * Unit lists are read and written as a bitset plus a factory unit id through XP0320 and XP0321.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using PRIRONOR.Calralio.Balance.Weighing;
using Unit = PRIRONOR.Calralio.Balance.Weighing.Unit;
using PRIRONOR.Calralio.Balance;
using System.Collections.Generic;
using PRIRONOR.Calralio.Localization;
using System.Linq;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class Balance : CompactBalance
    {
        /// <summary>
        /// Also kept here, not only passed to the base, so the mode methods can publish
        /// device-state events themselves.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;
        public Balance(ISicsClient sicsClient, IBalanceModelDecomposer modelDecomposer, IEventNotifier eventNotifier, IBuiltInWeights builtInWeights, ICore core)
             : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        {
            _eventNotifier = eventNotifier;
            // The family's texts ("MarcoPolo:" keys of its records, checklists and of the balance base).
            LocalizationManager.RegisterResourceManager(Properties.MarcoPoloText.ResourceManager, "MarcoPolo");
        }

        /// <summary>
        /// Never contacts the device, so every BalanceCondition built below reports a levelled
        /// balance.
        /// </summary>
        public override Task<InclinationState> GetInclinationState(CancellationToken cancellationToken)
        {
            return Task.FromResult(InclinationState.Levelled);
        }

        public override async Task<Unit> GetDisplayUnitAsync(
            CancellationToken cancellationToken)
        {
            // The display unit is slot 1 of GetUnitAsync.
            return await GetUnitAsync(1, cancellationToken);
        }

        public override async Task<Unit> GetHostUnitAsync(
            CancellationToken cancellationToken)
        {
            // The host unit is slot 0 of GetUnitAsync.
            return await GetUnitAsync(0, cancellationToken);
        }

        public override async Task<Unit> GetUnitAsync(int index,
            CancellationToken cancellationToken)
        {
            // Every unit query costs an extra round trip to read the software version first.
            var firmwareVernsion = await this.GetSoftwareVersionAsync(cancellationToken);
            // Gram is returned when no reply line matches the requested slot.
            var unit = Unit.Gram;
            // This is an exact string comparison, so only a version reported as "3.30" takes the
            // first branch.
            if (firmwareVernsion == "3.30")
            {
                var command = new M21BugCommand(SicsClient);
                await command.ExecuteAsync(cancellationToken, true, false);
                // On this path the command's single Unit is returned for either index, so the
                // display and host units come out the same.
                unit = command.Unit;
            }
            else
            {
                // The callback runs once per reply line. Each line needs three fields: the slot
                // number in field 1 and the unit id in field 2. For example, with index 1 a line
                // with "1" and "5" in those fields sets the unit for id 5. A later matching line
                // overwrites an earlier one, and an index other than 0 or 1 never matches.
                var m = new ListReadCommand(SicsClient, data =>
                {
                    if (data.Count != 3)
                    {
                        throw new ResponseParsingException();
                    }
                    if (index == 0 && data[1] == "0")
                    {
                        unit = Converter.UnitFromId(int.Parse(data[2]));
                    }
                    if (index == 1 && data[1] == "1")
                    {
                        unit = Converter.UnitFromId(int.Parse(data[2]));
                    }
                }, "M21");
                await m.ExecuteAsync(cancellationToken, responseTimeCheck: false);
            }
            return unit;
        }

        public override async Task<BalanceMode> GetBalanceModeAsync(CancellationToken cancellationToken)
        {
            try
            {
                // I26 must answer with two fields. "0" maps to weighing mode and "2" to percentage
                // mode; any other code, "1" included, throws ResponseParsingException. The 30 s
                // timeout bounds the wait.
                var result = await new SingleReadCommand<BalanceMode>(SicsClient,
                    data =>
                    {
                        if (data.Count != 2)
                        {
                            throw new ResponseParsingException();
                        }
                        switch (data[1])
                        {
                            case "0":
                                return BalanceMode.WeighingMode;
                            case "2":
                                return BalanceMode.PercentageMode;
                            default:
                                throw new ResponseParsingException();
                        }
                    }, "I26")
                {
                    TimeoutMs = 30000
                }.ExecuteAsync(cancellationToken);
                _eventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(result)) });
                return result;
            }
            catch (Exception)
            {
                // Any failure, including a parse error, publishes a null device state, so
                // subscribers keep no stale mode. The original exception is then rethrown.
                _eventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = null });
                throw;
            }
        }

        public override async Task SetBalanceModeAsync(BalanceMode mode, CancellationToken cancellationToken, bool waitForDeviceReady)
        {
            try
            {
                // The cell id result is discarded and any exception is ignored, so a failure here
                // never stops the mode change.
                await GetCellIdAsync(cancellationToken);
            }
            catch (Exception)
            {
            }
            try
            {
                var command = new Xp0600Command(SicsClient);
                // Percentage mode is written as 1; every other BalanceMode is written as 0.
                command.AddArgument(mode == BalanceMode.PercentageMode ? 1 : 0);
                command.TimeoutMs = 30000;
                await command.ExecuteAsync(cancellationToken, true, true);
                // Polls a weight sample every 200 ms. The loop ends only on an in-range sample, on
                // cancellation or on an exception from the read.
                if (waitForDeviceReady)
                {
                    IWeightSample sample;
                    do
                    {
                        await Task.Delay(200, cancellationToken);
                        cancellationToken.ThrowIfCancellationRequested();
                        sample = await new WeightCommand(SicsClient).ReadWeight(cancellationToken);

                    } while (sample.LoadRange == LoadRange.OutOfRange);
                }
                // Publishes the requested mode rather than re-reading it from the device.
                _eventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(mode)) });
            }
            catch (Exception)
            {
                _eventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = null });
                throw;
            }
        }

        public override async Task<IBalanceCondition> GetBalanceCondition(CancellationToken cancellationToken)
        {
            BalanceMode balanceMode;
            try
            {
                // A parse failure gets exactly one retry; a second parse failure propagates. Each
                // failed attempt has already published a null device state.
                balanceMode = await GetBalanceModeAsync(cancellationToken);
            }
            catch (ResponseParsingException)
            {
                balanceMode = await GetBalanceModeAsync(cancellationToken);
            }

            var inclinationState = await GetInclinationState(cancellationToken);
            // A setting whose read fails without a fallback keeps whatever WeighingSetting
            // initialises it to.
            var weighingSetting = new WeighingSetting();
            try
            {
                // M03 maps "0" to On and "1" to Off; any other code throws and propagates, because
                // only CommandFailedException is caught below.
                weighingSetting.AutoZero = await new SingleReadCommand<AutoZero>(SicsClient, data =>
                {
                    if (data.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }
                    switch (data[1])
                    {
                        case "0":
                            return Weighing.AutoZero.On;
                        case "1":
                            return Weighing.AutoZero.Off;
                        default:
                            throw new ResponseParsingException();

                    }
                }, "M03").ExecuteAsync(cancellationToken);
            }
            catch (CommandFailedException ex)
            {
                // Only a failure whose first response field is "I" sets AutoZero to On. Any other
                // CommandFailedException is swallowed and leaves the field unset.
                if (ex.Response.Data[0] == "I")
                {
                    weighingSetting.AutoZero = AutoZero.On;
                }
            }
            try
            {
                // Unlike the other reads, M01 maps unknown codes to Normal instead of throwing.
                weighingSetting.WeighingMode = await new SingleReadCommand<WeighingMode>(SicsClient, data =>
                {
                    if (data.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }
                    switch (data[1])
                    {
                        case "0":
                            return Weighing.WeighingMode.Fast;
                        case "1":
                            return Weighing.WeighingMode.Moderate;
                        case "2":
                            return Weighing.WeighingMode.Comparator;
                        case "3":
                            return Weighing.WeighingMode.Counting;
                        case "4":
                            return Weighing.WeighingMode.Dynamic;
                        default:
                            return Weighing.WeighingMode.Normal;
                    }
                }, "M01").ExecuteAsync(cancellationToken);
            }
            catch (CommandFailedException ex)
            {
                if (ex.Response.Data[0] == "I")
                {
                    weighingSetting.WeighingMode = WeighingMode.Normal;
                }
            }
            catch (Exception)
            {
                // Every other exception, a parse failure included, also yields Normal, so this
                // read never throws out of the method.
                weighingSetting.WeighingMode = WeighingMode.Normal;
            }
            // Value release is not read from the device and is always reported as Off.
            weighingSetting.ValueRelease = Weighing.ValueRelease.Off;
            try
            {
                // M02 maps codes "0" to "5"; an unknown code throws ResponseParsingException,
                // which is not caught here and leaves GetBalanceCondition.
                weighingSetting.EnvironmentMode = await new SingleReadCommand<EnvironmentMode>(SicsClient, data =>
                {
                    if (data.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }
                    switch (data[1])
                    {
                        case "0":
                            return Weighing.EnvironmentMode.Slow;
                        case "1":
                            return Weighing.EnvironmentMode.Medium;
                        case "2":
                            return Weighing.EnvironmentMode.Fast;
                        case "3":
                            return Weighing.EnvironmentMode.Faster;
                        case "4":
                            return Weighing.EnvironmentMode.Vibration;
                        // The environment a Juno's service profile saves for bit 5 of "XP0371".
                        case "5":
                            return Weighing.EnvironmentMode.Remote;
                        default:
                            throw new ResponseParsingException();
                    }
                }, "M02").ExecuteAsync(cancellationToken);
            }
            catch (CommandFailedException ex)
            {
                if (ex.Response.Data[0] == "I")
                {
                    // An "I" failure falls back to Fast; other command failures leave the field
                    // unset.
                    weighingSetting.EnvironmentMode = Weighing.EnvironmentMode.Fast;
                }
            }
            try
            {
                // M23 maps codes "0" to "9" in order onto R1D to R1000D.
                weighingSetting.Readability = await new SingleReadCommand<Readability>(SicsClient, data =>
                {
                    if (data.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }
                    switch (data[1])
                    {
                        case "0":
                            return Weighing.Readability.R1D;
                        case "1":
                            return Weighing.Readability.R2D;
                        case "2":
                            return Weighing.Readability.R5D;
                        case "3":
                            return Weighing.Readability.R10D;
                        case "4":
                            return Weighing.Readability.R20D;
                        case "5":
                            return Weighing.Readability.R50D;
                        case "6":
                            return Weighing.Readability.R100D;
                        case "7":
                            return Weighing.Readability.R200D;
                        case "8":
                            return Weighing.Readability.R500D;
                        case "9":
                            return Weighing.Readability.R1000D;
                        default:
                            throw new ResponseParsingException();

                    }
                }, "M23").ExecuteAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                // A syntax error and an "I" command failure both give Unknown readability.
                weighingSetting.Readability = Weighing.Readability.Unknown;
            }
            catch (CommandFailedException ex)
            {
                if (ex.Response.Data[0] == "I")
                {
                    weighingSetting.Readability = Weighing.Readability.Unknown;
                }
            }

            return new BalanceCondition(balanceMode, inclinationState, null, weighingSetting);
        }

        public Task<IEnumerable<Unit>> GetFactoryAndSelectableUnits(CancellationToken cancellationToken)
        {
            // XP0320 and XP0321 share the parser, so their replies must have the same layout.
            return new SingleReadCommand<IEnumerable<Unit>>(SicsClient, (data) => ProcessGetUnits(data), "XP0320").ExecuteAsync(cancellationToken);
        }

        public Task<IEnumerable<Unit>> GetAlternativeFactoryAndSelectableUnits(CancellationToken cancellationToken)
        {
            return new SingleReadCommand<IEnumerable<Unit>>(SicsClient, (data) => ProcessGetUnits(data), "XP0321").ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Expects at least three fields. The factory unit from field 2 always comes first, with
        /// "-1" read as Gram, followed by the units from the bitset in field 1. A reply with "-1"
        /// in field 2 gives Gram followed by the bitset's units.
        /// </summary>
        private static List<Unit> ProcessGetUnits(IReadOnlyList<string> data)
        {
            List<Unit> retVal = new List<Unit>() { data[2] != "-1" ? Converter.UnitFromId(int.Parse(data[2])) : Unit.Gram };
            retVal.AddRange(Converter.UnitsFromBitset(uint.Parse(data[1])).ToList());
            return retVal;
        }

        public async Task SetFactoryAndSelectableUnits(Unit factoryUnit, IEnumerable<Unit> selectableUnits, bool unitsActive, bool selectionMenuEnabled, CancellationToken cancellationToken)
        {
            // With units inactive, or with Gram as the factory unit, -1 is sent; this mirrors
            // ProcessGetUnits, which reads -1 back as Gram.
            int factoryUnitIndex = !unitsActive ? -1 : (factoryUnit == Unit.Gram ? -1 : Converter.IdFromUnit(factoryUnit));
            // A disabled selection menu is written as an empty bitset, whatever units are passed.
            uint bitset = !selectionMenuEnabled ? 0 : Converter.BitsetFromUnits(selectableUnits);
            // The bitset is sent before the factory index, matching reply fields 1 and 2 on read.
            await new StatusCommand(SicsClient, "XP0320").AddArgument(bitset).AddArgument(factoryUnitIndex).ExecuteAsync(cancellationToken, responseTimeCheck: false);
        }

        public async Task SetAlternativeFactoryAndSelectableUnits(Unit factoryUnit, IEnumerable<Unit> selectableUnits, bool unitsActive, bool selectionMenuEnabled, CancellationToken cancellationToken)
        {
            int factoryUnitIndex;
            try
            {
                // Unlike the primary set, Gram is sent as its converter id here, and any
                // conversion exception falls back to -1.
                factoryUnitIndex = unitsActive ? Converter.IdFromUnit(factoryUnit) : -1;
            }
            catch (Exception)
            {
                factoryUnitIndex = -1;
            }
            uint bitset = !selectionMenuEnabled ? 0 : Converter.BitsetFromUnits(selectableUnits);
            await new StatusCommand(SicsClient, "XP0321").AddArgument(bitset).AddArgument(factoryUnitIndex).ExecuteAsync(cancellationToken, responseTimeCheck: false);
        }
    }
}
