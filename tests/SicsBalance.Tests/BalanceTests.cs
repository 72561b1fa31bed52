/*
 * Tests the balance's device classes: CompactBalance, WeightProvider, the tolerance profile and
 * MinWeigh managers, the settings report, internal adjustment, the draft shield doors and hoover
 * streaming. All of them run against the Instrument behind BalanceLine's loopback LAN connection.
 * Every test class derives from BalanceLine, so each test gets a fresh Instrument, connection and
 * Client. A test sets the Instrument's state directly, works a device class through Client, and
 * then checks both the class's results and the Instrument. BalanceLine disposes the connection and
 * the TCP listener after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics.Hoover;
using Xunit;

namespace PRIRONOR.Calralio.Sics.Balance.Tests
{
    public sealed class WeighingTests : BalanceLine
    {
        [Fact]
        public async Task BalanceTellsItsModelSerialNumberAndFirmware()
        {
            var balance = CreateBalance();

            Assert.Equal("XS205", await balance.GetModelNameAsync(None));
            Assert.Equal("B912345678", await balance.GetSerialNumberAsync(None));
            Assert.Equal("2.30.1", await balance.GetSoftwareVersionAsync(None));
            // The TDNR is checked by its parsed parts, not as a string.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, (await balance.GetTdnrAsync(None)).Parts);
            Assert.Equal("HW-4711", await balance.GetHardwareIdentificationNumberAsync(None));
        }

        [Fact]
        public async Task ComponentListsReadForTheModelAreTheBalancesI14Entries()
        {
            var balance = CreateBalance();
            // The model is read first; the entries GetAllI14Entries returns are the ones read for
            // the model, and the count relies on this order.
            await balance.GetModelNameAsync(None);

            Assert.Equal(6, balance.GetAllI14Entries().Count);
        }

        [Fact]
        public async Task ZeroAndTareLeaveTheLoadPutOnAfterThemAsTheStableWeight()
        {
            var balance = CreateBalance();
            // Trace: 0.0021 g is zeroed, 50 g is tared, and the 12.3456 g added last is the net
            // weight. Clearing the tare shows 50 + 12.3456 = 62.3456 g, since the zero stays.
            Instrument.LoadGram = 0.0021m;
            await balance.ZeroAsync(None);
            Instrument.LoadGram += 50m;
            await balance.TareAsync(None);
            Instrument.LoadGram += 12.3456m;
            Instrument.Stable = false;
            // Stability returns after 300 ms, so GetStableWeight has to wait through the unstable
            // period.
            var settled = Later(() => Instrument.Stable = true);

            var sample = await new WeightProvider(Client).GetStableWeight(None);
            await settled;

            Assert.Equal(50m, (await balance.GetTareValueAsync(None)).Gram);
            Assert.Equal(12.3456m, sample.Reading.Gram);
            // The reading keeps the balance's four decimals and its display unit.
            Assert.Equal(4, sample.Reading.Decimals);
            Assert.Equal(Unit.Gram, sample.DisplayUnit);
            await balance.ClearTareAsync(None);
            Assert.Equal(62.3456m, (await new WeightProvider(Client).GetCurrentWeight(None)).Reading.Gram);
        }

        [Fact]
        public async Task MovingLoadIsNotTaredAndALoadOverTheCapacityHasNoWeight()
        {
            // 500 g is over the capacity, so the reading is null and the range is OverLoad.
            Instrument.LoadGram = 500m;
            var overload = await new WeightProvider(Client).GetCurrentWeight(None);
            Instrument.LoadGram = 20m;
            Instrument.Stable = false;

            // The token is never cancelled, so the OperationCanceledException comes from the
            // moving load, not from the caller.
            await Assert.ThrowsAsync<OperationCanceledException>(() => CreateBalance().TareAsync(None));
            Assert.Equal(LoadRange.OverLoad, overload.LoadRange);
            Assert.Null(overload.Reading);
        }
    }

    public sealed class SettingsTests : BalanceLine
    {
        private static readonly WeighingSetting Dosing = new WeighingSetting
        {
            WeighingMode = WeighingMode.Dosing, EnvironmentMode = EnvironmentMode.Bad, ValueRelease = ValueRelease.Fine, AutoZero = AutoZero.Off, Readability = Readability.R20D
        };

        [Fact]
        public async Task WeighingSettingsWrittenToTheServiceProfileAreTheBalancesCondition()
        {
            var profiles = new ToleranceProfileManager(Client);
            await profiles.LoadToleranceProfiles(None);
            // The service profile starts in AlibiMemory, so the save below visibly changes it.
            Assert.Equal(WeighingMode.AlibiMemory, profiles.ServiceToleranceProfile.WeighingSetting.WeighingMode);

            await profiles.SaveServiceToleranceProfileAsync(profiles.ServiceToleranceProfile, Dosing, None);
            var condition = await CreateBalance().GetBalanceCondition(None);

            // The Instrument's stored codes for the Dosing setting; the report test below seeds
            // the same five codes.
            Assert.Equal(new[] { 2, 3, 4, 1, 4 }, Instrument.WeighingSettings);
            AssertSetting(Dosing, condition.WeighingSetting);
            Assert.Equal(BalanceMode.User, condition.BalanceMode);
            Assert.Equal(InclinationState.InWorkingRange, condition.InclinationState);
            // The condition also reports the balance mode, inclination and its one temperature.
            Assert.Equal(new[] { 22.5m }, condition.Temperatures);
        }

        [Fact]
        public async Task ToleranceProfileIsCreatedChangedAndDeletedAndItsNameIsUnique()
        {
            var manager = new ToleranceProfileManager(Client);
            var routine = manager.CreateNewToleranceProfileExtended();
            routine.NewToleranceProfileName = "Routine";

            // The first profile saves as default with Id 1; the units, given as gram then
            // milligram, come back as milligram then gram.
            Assert.True(await manager.SaveToleranceProfileAsync(routine, null, Dosing, new[] { Unit.Gram, Unit.Milligram }, true, None));
            await manager.LoadToleranceProfiles(None);
            var saved = Assert.Single(manager.ToleranceProfiles);
            Assert.Equal(new object[] { 1UL, "Routine", true }, new object[] { saved.Id, saved.Name, saved.IsDefault });
            Assert.Equal(new[] { Unit.Milligram, Unit.Gram }, saved.AllowedUnits.ToArray());
            AssertSetting(Dosing, saved.WeighingSetting);

            ((ToleranceProfile)saved).Name = "Daily";
            await manager.SaveToleranceProfileAsync(saved, None);
            var copy = manager.CreateNewToleranceProfileExtended();
            copy.NewToleranceProfileName = "Daily";
            // A new profile named like the renamed one is refused, and the list still holds one
            // profile.
            Assert.False(await manager.SaveToleranceProfileAsync(copy, null, Dosing, new[] { Unit.Gram }, false, None));
            await manager.LoadToleranceProfiles(None);
            Assert.Equal("Daily", Assert.Single(manager.ToleranceProfiles).Name);

            Assert.True(await manager.DeleteToleranceProfileAsync(saved, None));
            // Deleting the same profile a second time returns false.
            Assert.False(await manager.DeleteToleranceProfileAsync(saved, None));
            await manager.LoadToleranceProfiles(None);
            Assert.Empty(manager.ToleranceProfiles);
        }

        [Fact]
        public async Task MinWeighEntriesOfAProfileAreSavedGroupedAndDeleted()
        {
            // Profile 1 is put on the Instrument directly, so entries can refer to it; the entry
            // for profile 9 is refused because no such profile exists.
            Instrument.Profiles.Add(new SicsBalance.Balance.Profile { Id = 1, Name = "Routine", Values = new[] { 0, 1, 2, 2, 3, 4, 1, 4 } });
            var manager = new MinWeighSettingsManager(Client);

            Assert.True(await manager.SaveMinweighEntryAsync(Entry(1, 1, 0.02), None));
            Assert.True(await manager.SaveMinweighEntryAsync(Entry(1, 2, 0.05), None));
            Assert.False(await manager.SaveMinweighEntryAsync(Entry(9, 1, 0.02), None));
            await manager.LoadMinWeighSettingsCollectionAsync(None);

            var group = Assert.Single(manager.MinWeighGroups);
            Assert.Equal(new[] { 0.02, 0.05 }, group.MinWeighSettingsList.Select(entry => entry.MinWeighValue).ToArray());
            Assert.Equal("MW-1", group.MinWeighCertivicateIdName);
            Assert.Equal(new[] { MinWeighType.Standard, MinWeighType.Standard }, manager.MinWeighSettingsCollection.Select(entry => entry.MinWeighType).ToArray());
            // After deleting, reloading finds no entries at all.
            Assert.True(await manager.DeleteAllMinWeighDataAsync(1, 2, None));
            await manager.LoadMinWeighSettingsCollectionAsync(None);
            Assert.Empty(manager.MinWeighSettingsCollection);
        }

        [Fact]
        public async Task WeighingSettingsReportIsBuiltFromTheBalancesAnswers()
        {
            // CopyTo writes into the Instrument's existing array instead of replacing it.
            new[] { 2, 3, 4, 1, 4 }.CopyTo(Instrument.WeighingSettings, 0);

            var report = await new WeighingSettingsReportCreator(CreateBalance(), Core).CreateAsync(None, "As found", new string[0]);

            // Looks up one item by group and key; Single fails if it is missing or appears twice.
            Func<string, string, SettingsItem> item = (group, key) => report.Groups.Single(g => g.Key == group).Items.Single(i => i.Key == key);
            Assert.Equal("Ada Tech", item("BalanceConfigurationExportHeader", "CurrentUser").Label);
            Assert.Equal(new[] { "XS205", "B912345678", "2.30.1" },
                new[] { "BalanceType", "BridgeSerialNumber", "BalanceSoftwareVersion" }.Select(key => item("BalanceInfoHeader", key).Value));
            Assert.Equal(new[] { "g", "Dosing", "Unstable", "Very reliable", "Off", "Twenty D" },
                new[] { "Unit", "WeighingMode", "Environment", "ValueRelease", "AutoZero", "Readability" }.Select(key => item("InstrumentSettings", key).Value));
        }

        [Fact]
        public async Task ReportOfABalanceThatIsGoneAsksForTheConnection()
        {
            // With the listener disposed, the report fails asking for the connection rather than
            // with a transport error.
            Lan.Dispose();

            await Assert.ThrowsAsync<ConnectionRequiredException>(() => new WeighingSettingsReportCreator(CreateBalance(), Core).CreateAsync(None, "As found", new string[0]));
        }

        /// <summary>
        /// Compares only the five weighing fields, not the setting objects themselves.
        /// </summary>
        private static void AssertSetting(WeighingSetting expected, WeighingSetting actual)
        {
            Assert.Equal(new object[] { expected.WeighingMode, expected.EnvironmentMode, expected.ValueRelease, expected.AutoZero, expected.Readability },
                new object[] { actual.WeighingMode, actual.EnvironmentMode, actual.ValueRelease, actual.AutoZero, actual.Readability });
        }

        private static MinWeighSettings Entry(ulong profile, int index, double smallestNetWeight) => new MinWeighSettings
        {
            ToleranceProfileId = profile, IndexOfMinWeighSetting = index, MinWeighType = MinWeighType.Standard, MinWeighCertivicateId = "MW-1",
            MinWeighAccurcy = 0.1, MinWeighSavetyFactor = 2, MinWeighExpansionFactor = 1, MinWeighTareUnit = Unit.Gram, MinWeighValue = smallestNetWeight, MinWeighUnit = Unit.Gram
        };
    }

    public sealed class AdjustmentTests : BalanceLine
    {
        [Fact]
        public async Task InternalAdjustmentRemovesTheErrorAndIsInTheHistory()
        {
            Instrument.SensitivityError = 0.0001m;
            // One second earlier, so a timestamp stored to whole seconds still falls within the
            // range.
            var before = DateTime.Now.AddSeconds(-1);
            var adjustment = new InternalStandardAdjustment(Client);

            await adjustment.ExecuteAsync(None);
            var history = new AdjustmentHistoryProvider(Client);
            await history.ReadHistoryAsync(None);

            Assert.Equal(ExecutorResult.Done, adjustment.Result);
            var entry = (AdjustmentHistoryItem)Assert.Single(history.HistoryItems);
            // Mode, type, trigger, deviation, reference weight in grams and first temperature of
            // the single history entry.
            Assert.Equal(new object[] { AdjustmentMode.User, AdjustmentType.Internal, AdjustmentTrigger.NotAffected, 0.02m, 200m, 22.5 },
                new object[] { entry.Mode, entry.Type, entry.Trigger, entry.Deviation, entry.ReferenceWeight.Gram, entry.TemperatureOne });
            Assert.InRange(entry.Timestamp, before, DateTime.Now);
            Instrument.LoadGram = 100m;
            // After the adjustment 100 g reads as exactly 100 g.
            Assert.Equal(100m, (await new WeightProvider(Client).GetCurrentWeight(None)).Reading.Gram);
        }

        [Fact]
        public async Task AdjustmentWithALoadOnThePanFailsAndLeavesNoHistory()
        {
            Instrument.LoadGram = 100m;
            var adjustment = new InternalStandardAdjustment(Client);

            await Assert.ThrowsAsync<CommandFailedException>(() => adjustment.ExecuteAsync(None));
            var history = new AdjustmentHistoryProvider(Client);
            await history.ReadHistoryAsync(None);

            // The failed adjustment ends with Result Error and leaves the history empty.
            Assert.Equal(ExecutorResult.Error, adjustment.Result);
            Assert.Empty(history.HistoryItems);
        }
    }

    public sealed class DraftShieldTests : BalanceLine
    {
        [Fact]
        public async Task DoorsOpenOneByOneOrTogetherAndCloseTogether()
        {
            var doors = new Shield(Client, DraftShieldDoorArrangement.ThreeDoor);

            await doors.Open(DraftShieldDoor.Left, None);
            await doors.Open(DraftShieldDoor.Back, None);
            // After opening Left and then Back, Right is the one still closed.
            var leftAndBack = await States(doors);
            await doors.Open(DraftShieldDoor.Both, None);
            var all = await States(doors);
            // Closing one door of the three-door arrangement closes them all, as the assertion
            // after it shows.
            await doors.Close(DraftShieldDoor.Left, None);

            Assert.Equal(new[] { DraftShieldDoorsState.Open, DraftShieldDoorsState.Closed, DraftShieldDoorsState.Open }, leftAndBack);
            Assert.All(all, state => Assert.Equal(DraftShieldDoorsState.Open, state));
            Assert.All(await States(doors), state => Assert.Equal(DraftShieldDoorsState.Closed, state));
            // On a single-door arrangement, Both opens only the first two of the Instrument's
            // three doors.
            await new Shield(Client, DraftShieldDoorArrangement.SingleDoor).Open(DraftShieldDoor.Both, None);
            Assert.Equal(new[] { true, true, false }, Instrument.DoorsOpen);
        }

        /// <summary>
        /// Reads Left, Right and Back in that order, one after another, and returns them in that
        /// order.
        /// </summary>
        private static async Task<DraftShieldDoorsState[]> States(DraftShieldDoors doors)
        {
            var states = new List<DraftShieldDoorsState>();
            foreach (var door in new[] { DraftShieldDoor.Left, DraftShieldDoor.Right, DraftShieldDoor.Back })
            {
                states.Add(await doors.GetState(door, None));
            }

            return states.ToArray();
        }

        /// <summary>
        /// The arrangement is the balance family's; the doors are worked the same for all.
        /// </summary>
        private sealed class Shield : DraftShieldDoors
        {
            public Shield(ISicsClient client, DraftShieldDoorArrangement arrangement)
                : base(client)
            {
                DraftShieldDoorArrangement = arrangement;
            }

            public override DraftShieldDoorArrangement DraftShieldDoorArrangement { get; }

            /// <summary>
            /// No width control: reading always gives 100 and setting does nothing.
            /// </summary>
            public override OpeningWidthOptions OpeningWidthOptions => OpeningWidthOptions.None;

            public override Task<int> GetOpeningWidthPercent(CancellationToken cancellationToken) => Task.FromResult(100);

            public override Task SetOpeningWidthPercent(int percent, CancellationToken cancellationToken) => Task.FromResult(0);
        }
    }

    public sealed class HooverTests : BalanceLine
    {
        [Fact]
        public async Task SamplesStreamedWhileHooveringReachTheListenerAndTheLineIsGivenBack()
        {
            // The manager takes the line from the core stub, whose Connection is BalanceLine's
            // connection.
            var manager = new HooverSicsManager(Core);
            var samples = new Samples();
            Instrument.LoadGram = 1.2345m;

            Assert.True(await manager.ConnectAsync(None));
            manager.AttachReplyListener(samples);
            await manager.StartHooveringAsync(3, None);
            // Lets the balance stream for half a second before stopping.
            await Task.Delay(500);
            await manager.StopHooveringAsync(None);
            manager.DetachListener(samples);

            // After giving the line back, "I4" answers with the serial number again, and no stream
            // channel is left on the Instrument.
            Assert.True(await manager.ReconnectToOriginalInterfaceAsync(None));
            Assert.Equal("B912345678", await new SingleStringReadCommand(manager.InternalSicsProcessor, "I4").ExecuteAsync(None));
            Assert.Equal(0, Instrument.StreamChannels);
            // A frame: weight (digits) and temperature (1/100 degree), 3 bytes each, a counter and the checksum.
            Assert.Contains(samples.Frames(8), frame => Value(frame, 0) == 12345 && Value(frame, 3) == 2250);
        }

        [Fact]
        public async Task WithoutAConnectedBalanceThereIsNothingToRecord()
        {
            // Every member of this stub returns null, so the core has no connection and
            // ConnectAsync returns false.
            Assert.False(await new HooverSicsManager(Stub<ICore>.Of(member => null)).ConnectAsync(None));
        }

        /// <summary>
        /// Three bytes, most significant first; 12345 is sent as 00 30 39.
        /// </summary>
        private static int Value(byte[] frame, int offset) => frame[offset] << 16 | frame[offset + 1] << 8 | frame[offset + 2];

        private sealed class Samples : IHooverReplyListener
        {
            /// <summary>
            /// Both methods lock the list, so Frames never reads it in the middle of an AddRange.
            /// </summary>
            private readonly List<byte> _bytes = new List<byte>();

            public void OnHooverReplyReceived(byte[] data)
            {
                lock (_bytes)
                {
                    _bytes.AddRange(data);
                }
            }

            public IEnumerable<byte[]> Frames(int size)
            {
                lock (_bytes)
                {
                    // Tries a window at every start index: Count - size + 1 windows, or none when
                    // fewer bytes than size have come. For 20 bytes and size 8 that is 13 windows.
                    // A window is kept when its byte sum is a multiple of 256. Windows that
                    // straddle two frames can also pass this test, which is why the assertion only
                    // needs one matching frame.
                    return Enumerable.Range(0, Math.Max(0, _bytes.Count - size + 1)).Select(i => _bytes.Skip(i).Take(size).ToArray())
                        .Where(frame => frame.Sum(b => b) % 256 == 0).ToList();
                }
            }
        }
    }
}
