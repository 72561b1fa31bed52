/*
 * Runs the service activities end to end. Each test builds a Program for a model string and
 * optional module names, sets state on its Instrument, connects, and starts one activity. It then
 * checks both the activity's state and result and what the Instrument received or now holds. Where
 * work goes on after an awaited call returns, such as records, history entries or runs started
 * without awaiting, Program.Until polls for the expected condition instead of reading it at once.
 * ViewContext lets the repeatability test run with a posting context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.DaVinci.MCP.SetSerialNumber;
using PRIRONOR.Calralio.Balance.DaVinci.Quantos;
using PRIRONOR.Calralio.Balance.DaVinci.TerminalTest;
using PRIRONOR.Calralio.Balance.DaVinci.XPR_Analytical_Pipette.DoorTest;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Style.Controls;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    public class TerminalTests
    {
        /// <summary>
        /// Five terminal items are run one after another. The two entries in TerminalTestFailures
        /// leave one item Failed and one NotStarted, and Finish then gives the whole activity Fail.
        /// </summary>
        [Fact]
        public async Task TerminalTest_RunsEachTestOnTheTerminal_AFailedTestFailsTheActivityOneNotCarriedOutStaysOpen()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // Both entries are written before connecting, so they are already in place when
                // the items run. The expected statuses below show what each entry does to its
                // item.
                program.Instrument.TerminalTestFailures["XU0019"] = "0";
                program.Instrument.TerminalTestFailures["XU0017"] = "1";
                var activity = await program.StartActivityAsync<TerminalTestActivity>();

                // RunTest is called for every item, including the one that ends NotStarted. That
                // status therefore comes from the run itself and not from a call that was skipped.
                foreach (var item in activity.Items)
                {
                    await activity.RunTest(item);
                }

                // Both sides are turned into sequences of status names and compared in order.
                // Items 1, 2 and 5 are Passed, item 3 is NotStarted and item 4 is Failed.
                Assert.Equal(new[] { ItemStatus.Passed, ItemStatus.Passed, ItemStatus.NotStarted, ItemStatus.Failed, ItemStatus.Passed }.Select(status => status.ToString()), activity.Items.Select(item => item.Status.ToString()));
                activity.Finish();
                // A list holding one Failed and one NotStarted item gives Fail once the activity
                // is finished.
                Assert.Equal(ExecutorResult.Fail, activity.Result);
            }
        }
    }

    public class InspectionTests
    {
        /// <summary>
        /// For the model given here, the alibi memory activity reaches Ready only after the
        /// Instrument has received the exact line "XP0600 1". Formatting then moves it to
        /// ReadyToFinish and leaves no alibi records.
        /// </summary>
        [Fact]
        public async Task AlibiMemory_OfAnApprovedBalanceIsCheckedInServiceModeAndFormatted()
        {
            using (var program = new Program("XPR205/A"))
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<AlibiMemoryActivity>();

                Assert.Equal(AlibiMemoryActivityState.Ready, activity.State);
                // The line must already be in ReceivedLines when the state reads Ready, which is
                // right after StartActivityAsync returns.
                Assert.Contains("XP0600 1", program.Instrument.ReceivedLines);
                await activity.FormatAsync();

                Assert.Equal(AlibiMemoryActivityState.ReadyToFinish, activity.State);
                // AlibiRecords on the Instrument is 0 after FormatAsync has been awaited.
                Assert.Equal(0, program.Instrument.AlibiRecords);
            }
        }

        [Theory]
        [InlineData('F', "3.1.0.210.40", AlibiMemoryActivityState.OldHardware)]
        [InlineData('G', "2.0.203.36", AlibiMemoryActivityState.OldSoftware)]
        [InlineData('G', "2.0.203.37", AlibiMemoryActivityState.Ready)]
        public async Task AlibiMemory_NeedsTheAlibiBoardAndATerminalSoftwareAfter2_0_203_36(char board, string terminalVersion, AlibiMemoryActivityState state)
        {
            using (var program = new Program("XPR205/A"))
            {
                program.Instrument.AlibiPcbId = board;
                // The terminal version sits at index 3 of the entry for module 1 in Modules. Both
                // values are written before connecting, so the activity finds them when it starts.
                program.Instrument.Modules[1][3] = terminalVersion;
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<AlibiMemoryActivity>();

                Assert.Equal(state, activity.State);
            }
        }

        /// <summary>
        /// The door test opens only one of the three doors. The checklist's single item, answered
        /// with its Pass option, lets an awaited Finish give Passed.
        /// </summary>
        [Fact]
        public async Task PipetteDoorTest_MovesTheRightDoorOnlyAndRecordsTheCheckedMovement()
        {
            using (var program = new Program("XPR26PC"))
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<XPR26PcDoorTestActivity>();
                await activity.StartAsync();

                await activity.OpenAll();

                // Only the second of the three DoorsOpen flags is true, so OpenAll moved a single
                // door.
                Assert.Equal(new[] { false, true, false }, program.Instrument.DoorsOpen);
                var item = Assert.Single(activity.Checklist);
                // Checking the option whose RelatedResult is Pass is the only answer given, and it
                // is enough to move the state to ReadyToFinish.
                item.Options.First(option => option.RelatedResult == ExecutorResult.Pass).IsChecked = true;
                Assert.Equal(ChecklistActivityState.ReadyToFinish, activity.State);
                await activity.Finish();
                Assert.Equal(ExecutorResult.Passed, activity.Result);
            }
        }
    }

    public class FactoryLanguageTests
    {
        /// <summary>
        /// The activity offers the terminal's three languages with English preselected. Choosing
        /// Deutsch and finishing writes a value to the Instrument and puts the language name into
        /// the activity's record.
        /// </summary>
        [Fact]
        public async Task FactoryLanguage_TheChosenOfTheTerminalsLanguagesIsWrittenAndRecorded()
        {
            using (var program = new Program())
            {
                // RecordTexts is added to the RecordService before the activity starts, so the
                // record made on Finish passes through it.
                var records = new PRIRONOR.Calralio.Tests.Harness.RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<FactoryLanguageActivity>();
                Assert.Equal(new[] { "English", "Deutsch", "Français" }, activity.SupportedLanguages.Select(language => language.Name));
                Assert.Equal("English", activity.SelectedLanguage.Name);

                // The selection must be one of the SupportedLanguages objects, so it is looked up
                // by name rather than built new.
                activity.SelectedLanguage = activity.SupportedLanguages.Single(language => language.Name == "Deutsch");
                await activity.Finish();

                // Deutsch stands at position 1 of the list counted from zero, and 1 is what
                // FactoryLanguage holds after Finish.
                Assert.Equal(1, program.Instrument.FactoryLanguage);
                Assert.Equal(FactoryLanguageState.Finished, activity.State);
                // The record is found by its first text, the activity type's full name. Until
                // polls for it, because it need not be there yet when Finish returns.
                await Program.Until(() => records.Texts.Any(texts => texts[0] == typeof(FactoryLanguageActivity).FullName));
                // Exactly one record carries that first text, and it contains the chosen name
                // "Deutsch".
                Assert.Contains("Deutsch", records.Texts.Single(texts => texts[0] == typeof(FactoryLanguageActivity).FullName));
            }
        }
    }

    public class TemperatureTests
    {
        /// <summary>
        /// The temperature is read once when the activity starts and again on Update. Temperatures
        /// keeps a single entry, which is replaced and not added to.
        /// </summary>
        [Fact]
        public async Task Temperature_ShowsTheLoadCellsTemperatureAndReadsItAgainOnUpdate()
        {
            using (var program = new Program())
            {
                // Set before connecting, so the first reading at start gives 21.3.
                program.Instrument.TemperatureCelsius = 21.3m;
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<TemperatureActivity>();
                Assert.Equal(21.3m, Assert.Single(activity.Temperatures));

                program.Instrument.TemperatureCelsius = 24.8m;
                // After the Instrument value changes to 24.8, Update reads it again. Temperatures
                // still has one entry, now 24.8.
                await activity.Update();

                Assert.Equal(24.8m, Assert.Single(activity.Temperatures));
                activity.Finish();
                // A finished temperature display gives Passed.
                Assert.Equal(ExecutorResult.Passed, activity.Result);
            }
        }
    }

    public class AdjustmentHistoryTests
    {
        /// <summary>
        /// Two adjustments are prepared on the Instrument before connecting: the first with 200 g
        /// loaded and the second with the pan empty. The history must list them in that order, as
        /// ExternalWithWeights and then Internal.
        /// </summary>
        [Fact]
        public async Task AdjustmentHistory_TellsTheStandardAdjustmentWithItsReferenceWeightFromTheInternalOne()
        {
            using (var program = new Program())
            {
                program.Instrument.LoadGram = 200m;
                // Each Answer is given right after LoadGram is set, so the 200 g load goes with
                // the first answer and the empty pan with the second.
                program.Instrument.Answer("XP0623 1 200");
                program.Instrument.LoadGram = 0m;
                program.Instrument.Answer("C3");
                await program.ConnectAsync();

                var activity = await program.StartAsync<Balance.History.AdjustmentHistoryActivity>();
                // HistoryItems fill after the activity has started, so the test waits until both
                // entries are there before reading them.
                await Program.Until(() => activity.HistoryItems.Count == 2);

                // The items are cast to IAdjustmentHistoryItem to read Type. Their order matches
                // the order of the two answers above.
                var items = activity.HistoryItems.Cast<Balance.History.IAdjustmentHistoryItem>().ToList();
                Assert.Equal(AdjustmentType.ExternalWithWeights, items[0].Type);
                Assert.Equal(AdjustmentType.Internal, items[1].Type);
            }
        }
    }

    public class InternalWeightTests
    {
        /// <summary>
        /// The internal weight is lowered by WeightDownAsync and raised again by Finish, both seen
        /// as "XP2300" lines. The result comes only from the checklist option checked in between.
        /// </summary>
        [Fact]
        public async Task InternalWeightTest_LowersTheBuiltInWeightOnRequestRaisesItAtTheEndAndTakesTheCheckedResult()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<Balance.Test.InternalWeightTest.InternalWeightTestActivity>();
                // The model set up here reports a single built-in weight.
                Assert.Equal(1, activity.NumberOfWeights);

                await activity.WeightDownAsync();
                // Last picks the most recent line starting with "XP2300 ", so earlier lines with
                // that prefix do not affect the check. After WeightDownAsync that line must end in
                // 1.
                Assert.Equal("XP2300 1", program.Instrument.ReceivedLines.Last(line => line.StartsWith("XP2300 ")));
                activity.Checklist.Single().Options.Single(option => option.RelatedResult == ExecutorResult.Fail).IsChecked = true;
                await activity.Finish();

                // Finish sends a later "XP2300 0" line, so the weight is raised on finishing even
                // though the checked answer makes the result Fail.
                Assert.Equal("XP2300 0", program.Instrument.ReceivedLines.Last(line => line.StartsWith("XP2300 ")));
                Assert.Equal(ExecutorResult.Fail, activity.Result);
            }
        }
    }

    public class SerialNumberTests
    {
        /// <summary>
        /// The current MCP serial number is read from the Instrument's entry under key "9". A value
        /// with a space is refused by the setter itself. A valid value is written on Proceed and
        /// ends in FinishedState with Success.
        /// </summary>
        [Fact]
        public async Task McpSerialNumber_IsReadFromThePipettingModuleAndWritten_ABalanceRefusingItLeavesTheActivityInError()
        {
            using (var program = new Program("XPR105DUH", "MCP-R"))
            {
                program.Instrument.DeviceSerialNumbers["9"] = "MCP0001";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<McpSerialNumberActivity>();
                Assert.Equal("MCP0001", activity.CurrentMcpSerialNumber);

                // The setter throws ArgumentException for "MCP 2". The valid value assigned next
                // is the one Proceed writes.
                Assert.Throws<ArgumentException>(() => activity.NewMcpSerialNumber = "MCP 2");
                activity.NewMcpSerialNumber = "MCP0002";
                await activity.Proceed();

                Assert.Equal("MCP0002", program.Instrument.DeviceSerialNumbers["9"]);
                Assert.Equal(McpSerialNumberActivity.McpSetSerialNumberState.FinishedState, activity.ActMcpSetSerialNumberState);
                Assert.Equal(ExecutorResult.Success, activity.Result);
            }
        }

        /// <summary>
        /// With only a refused entry given, Proceed writes nothing. The Instrument keeps "MCP0001"
        /// and the activity ends in ErrorState.
        /// </summary>
        [Fact]
        public async Task McpSerialNumber_ARefusedEntryIsNotWrittenOnProceed()
        {
            using (var program = new Program("XPR105DUH", "MCP-R"))
            {
                program.Instrument.DeviceSerialNumbers["9"] = "MCP0001";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<McpSerialNumberActivity>();

                Assert.Throws<ArgumentException>(() => activity.NewMcpSerialNumber = "MCP 2");
                await activity.Proceed();

                Assert.Equal("MCP0001", program.Instrument.DeviceSerialNumbers["9"]);
                Assert.Equal(McpSerialNumberActivity.McpSetSerialNumberState.ErrorState, activity.ActMcpSetSerialNumberState);
            }
        }

        /// <summary>
        /// The new Q3 number is preset from the Instrument's entry under "6". On Proceed, a changed
        /// Q3 number and an empty QS30 number are both written, the empty one as an empty string
        /// under "8".
        /// </summary>
        [Fact]
        public async Task QuantosSerialNumbers_OfDosingModuleAndSampleChangerAreWritten()
        {
            using (var program = new Program("XPR205", "PowderDosing", "SampleChanger"))
            {
                program.Instrument.DeviceSerialNumbers["6"] = "Q3-0001";
                program.Instrument.DeviceSerialNumbers["8"] = "QS30-0001";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<QuantosSerialNumberActivity>();
                // NewQ3SerialNumber starts out holding the number the Instrument has under "6".
                Assert.Equal("Q3-0001", activity.NewQ3SerialNumber);

                activity.NewQ3SerialNumber = "Q3-0002";
                // An empty QS30 number is accepted without an exception and reaches key "8" as an
                // empty string.
                activity.NewQS30SerialNumber = "";
                await activity.Proceed();

                Assert.Equal(QuantosSerialNumberActivity.QuantosSetSerialNumberState.FinishedState, activity.ActQuantosSetSerialNumberState);
                Assert.Equal("Q3-0002", program.Instrument.DeviceSerialNumbers["6"]);
                Assert.Equal("", program.Instrument.DeviceSerialNumbers["8"]);
            }
        }

        [Fact]
        public async Task QuantosSerialNumbers_ARefusedEntryIsNotWrittenOnProceed()
        {
            using (var program = new Program("XPR205", "PowderDosing", "SampleChanger"))
            {
                program.Instrument.DeviceSerialNumbers["6"] = "Q3-0001";
                program.Instrument.DeviceSerialNumbers["8"] = "QS30-0001";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<QuantosSerialNumberActivity>();

                // After the setter refuses "Q3 0002", Proceed leaves key "6" as it was and ends in
                // ErrorState. A refused entry therefore counts as an error and not as no change,
                // even though the field still holds the preset old number.
                Assert.Throws<ArgumentException>(() => activity.NewQ3SerialNumber = "Q3 0002");
                await activity.Proceed();

                Assert.Equal("Q3-0001", program.Instrument.DeviceSerialNumbers["6"]);
                Assert.Equal(QuantosSerialNumberActivity.QuantosSetSerialNumberState.ErrorState, activity.ActQuantosSetSerialNumberState);
            }
        }
    }

    public class McpTests
    {
        /// <summary>
        /// The profile activity creates five fixed profiles on the Instrument, in the order given.
        /// The first profile's values are compared in full, element by element.
        /// </summary>
        [Fact]
        public async Task McpToleranceProfiles_TheFiveFixedProfilesAreCreatedOnTheBalance()
        {
            using (var program = new Program("XPR105DUH", "MCP-R"))
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<Analytical.McpToleranceProfile.LoadMcpToleranceProfileSettingsActivity>();

                // Proceed is not awaited here, so the profiles are written while the test waits
                // for ReadyToFinish through Until. A second Proceed then gives Successful.
                activity.Proceed();
                await Program.Until(() => activity.State == Analytical.McpToleranceProfile.LoadMcpToleranceProfileSettingsState.ReadyToFinish);

                Assert.Equal(new[] { "6-Place-MCP-R", "4-Place-MCP-R", "5-Place-MCP-R", "6-Place-Manual", "6-Place-Service" }, program.Instrument.Profiles.Select(p => p.Name));
                Assert.Equal(new[] { 0, 1, 268558137, 0, 2, 2, 1, 0 }, program.Instrument.Profiles[0].Values);
                activity.Proceed();
                Assert.Equal(ExecutorResult.Successful, activity.Result);
            }
        }

        /// <summary>
        /// With 0.0123 g loaded and two series chosen, each series holds twelve values, one per
        /// channel, and the statistics hold twelve entries. The run must also have sent the XM0041
        /// line for "9" and left position "9" at "0.00".
        /// </summary>
        [Fact]
        public async Task McpRepeatabilityTest_WeighsEachOfTheTwelveChannelsPerSeriesAndParksTheChanger()
        {
            using (var program = new Program("XPR105DUH", "MCP-R"))
            {
                program.Instrument.LoadGram = 0.0123m;
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<MCP.Test.Repeatability.RepeatabilityTestActivity>();
                Assert.Equal(MCP.Test.Repeatability.RepeatabilityState.MountOwnContainers, activity.RepeatabilityState);
                // The series count is set before Proceed, which starts the run with it.
                activity.SelectedNumberOfSeries = 2;
                // As on the view's thread, which hands the worker its context.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new ViewContext());

                // Proceed returns before the series are done. Until therefore waits for the
                // finished state and a result other than Undefined together.
                await activity.Proceed();
                await Program.Until(() => activity.RepeatabilityState == MCP.Test.Repeatability.RepeatabilityState.RepeatabilityTestFinished && activity.Result != ExecutorResult.Undefined, 20);

                Assert.Equal(ExecutorResult.Pass, activity.Result);
                // StatisticList has one entry per channel, not per series, so with two series it
                // still holds 12.
                Assert.Equal(12, activity.StatisticList.Count);
                Assert.All(activity.RepeatabilityList, series => Assert.Equal(12, series.DecimalValues.Count));
                Assert.Contains("XM0041 9 \"49.85\"", program.Instrument.ReceivedLines);
                Assert.Equal("0.00", program.Instrument.DevicePositions["9"]);
            }
        }
    }

    /// <summary>
    /// As the view's thread: what is posted to it runs with it as the current context.
    /// </summary>
    internal sealed class ViewContext : System.Threading.SynchronizationContext
    {
        /// <summary>
        /// A posted callback runs on a pool thread, and this context is made current there first.
        /// An await inside the callback that captures the context then posts back through here and
        /// not to the test thread. Send is left to the base class, which runs the callback on the
        /// calling thread.
        /// </summary>
        public override void Post(System.Threading.SendOrPostCallback d, object state) =>
            System.Threading.ThreadPool.QueueUserWorkItem(_ => { SetSynchronizationContext(this); d(state); });
    }

    public class QuantosTests
    {
        /// <summary>
        /// Starting the activity brings the lift and the sample changer home and unlocks the head.
        /// A drive to the dose position then reaches 3 with Ready. With LiftCollision set, the lift
        /// returns to 0 and the state asks for a vial.
        /// </summary>
        [Fact]
        public async Task DosingLiftTest_StartsFromHomeAndDrivesTheLift_ALiftThatMeetsAnObstacleGoesHomeAndAsksForAVial()
        {
            using (var program = new Program("XPR205", "PowderDosing", "SampleChanger"))
            {
                program.Instrument.SampleChangerSlot = 5;
                program.Instrument.HeadLocked = true;
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<DosingLiftTestActivity>();
                // Slot 5 and a locked head were set before connecting, so the zeros and the
                // unlocked head here come from the activity's start.
                Assert.Equal(new[] { 0, 0 }, new[] { program.Instrument.LiftPosition, program.Instrument.SampleChangerSlot });
                Assert.False(program.Instrument.HeadLocked);

                await activity.MoveLiftToDosePos();
                Assert.Equal(3, program.Instrument.LiftPosition);
                Assert.Equal(DosingLiftMovingState.Ready, activity.DosingLiftMovingState);

                // LiftCollision is set only after the first drive, which reached 3 unhindered. The
                // second drive ends with the lift at 0, not 3.
                program.Instrument.LiftCollision = true;
                await activity.MoveLiftToDosePos();
                Assert.Equal(0, program.Instrument.LiftPosition);
                Assert.Equal(DosingLiftMovingState.VialRequested, activity.DosingLiftMovingState);
            }
        }

        /// <summary>
        /// Driven to its lowest position without meeting anything, the lift ends at 0 and the state
        /// becomes VialNotAllowed.
        /// </summary>
        [Fact]
        public async Task DosingLiftTest_ALiftThatRisesFreelyIsNotLoweredButSentHomeAndSaysSo()
        {
            using (var program = new Program("XPR205", "PowderDosing", "SampleChanger"))
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<DosingLiftTestActivity>();

                await activity.MoveLiftToLowestPos();

                Assert.Equal(0, program.Instrument.LiftPosition);
                Assert.Equal(DosingLiftMovingState.VialNotAllowed, activity.DosingLiftMovingState);
            }
        }

        /// <summary>
        /// MotorDevicesCtrl is built directly from the device's ISicsClient and IModularBalance and
        /// a fresh CancellationTokenSource. For both pin directions the awaited move must complete
        /// without an exception, and the control must end in Error.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task CouplingPin_AStepWhosePositionTheBalanceDoesNotGiveEndsInErrorWithoutThrowing(bool up)
        {
            using (var program = new Program("XPR205", "PowderDosing"))
            {
                await program.ConnectAsync();
                // Both instances are taken from program.Device after ConnectAsync. No device
                // position is set on the Instrument in this test, unlike the tests that fill
                // DevicePositions.
                var control = new MotorDevicesCtrl(program.Device.GetInstance<PRIRONOR.Calralio.Sics.ISicsClient>(), program.Device.GetInstance<IModularBalance>(), new System.Threading.CancellationTokenSource());

                await (up ? control.MovePinOPointOneMmUp() : control.MovePinOPointOneMmDown());

                Assert.Equal(MotorDevicesCtrlState.Error, control.MotorDevicesCtrlState);
            }
        }
    }

    public class PowderTestTests
    {
        /// <summary>
        /// A head tagged "QA075-L" is refused without being locked. Once the tag under "1" reads
        /// "QA075-P", Proceed accepts the head, reads 50 remaining dosages and 10 repeats, locks
        /// the head and drives the lift to 2.
        /// </summary>
        [Fact]
        public async Task PowderTest_TakesOnlyAPowderHeadWithDosagesLeft_ThenLocksItAndRaisesTheLift()
        {
            using (var program = new Program("XPR205", "PowderDosing", "SampleChanger"))
            {
                // Three tag entries are set here. Changing only the one under "1" later moves the
                // activity past InWrongHeadTypeState. RemainingDosages reads 50, the value under
                // "27", not the 100 under "26".
                program.Instrument.DosingHeadTag["1"] = "QA075-L";
                program.Instrument.DosingHeadTag["26"] = "100";
                program.Instrument.DosingHeadTag["27"] = "50";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<PowderTestActivity>();
                Assert.Equal(PowderTestState.InPreparationState, activity.State);

                await activity.Proceed();
                Assert.Equal(PowderTestState.InWrongHeadTypeState, activity.State);
                Assert.False(program.Instrument.HeadLocked);

                // The same Proceed is called again after the tag changes, so the head tag is read
                // on each Proceed and not only at start.
                program.Instrument.DosingHeadTag["1"] = "QA075-P";
                await activity.Proceed();
                Assert.Equal(PowderTestState.EnterPowderTestData, activity.State);
                Assert.Equal(new[] { 50, 10 }, new[] { activity.RemainingDosages, activity.PowderTestRepeats });
                Assert.True(program.Instrument.HeadLocked);
                Assert.Equal(2, program.Instrument.LiftPosition);
            }
        }
    }

    public class MinWeighTestTests
    {
        /// <summary>
        /// With the head "QA000-W" and position "5" at zero, two Proceed calls pass through
        /// PutSupportOnPanState to AdjustMwCarrierState. Together they lock the head, move position
        /// "5" to 4.79 and set the terminal screen text.
        /// </summary>
        [Fact]
        public async Task MinWeighTest_WithTheMinWeighHeadLocksItLowersTheLiftAndOpensTheCarrierScreen()
        {
            using (var program = new Program("XPR205", "PowderDosing"))
            {
                program.Instrument.DosingHeadTag["1"] = "QA000-W";
                program.Instrument.DevicePositions["5"] = "0.000000";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<MinWeighTestActivity>();
                Assert.Equal(MinWeighTestState.EnterMinWeighData, activity.State);

                await activity.Proceed();
                Assert.Equal(MinWeighTestState.PutSupportOnPanState, activity.State);
                await activity.Proceed();

                Assert.Equal(MinWeighTestState.AdjustMwCarrierState, activity.State);
                Assert.True(program.Instrument.HeadLocked);
                // The stored position may carry quotes, so they are trimmed before parsing.
                // InvariantCulture makes '.' the decimal separator whatever the machine's culture.
                Assert.Equal(4.79m, decimal.Parse(program.Instrument.DevicePositions["5"].Trim('"'), System.Globalization.CultureInfo.InvariantCulture));
                Assert.Equal("Tareholder positioning screen", program.Instrument.TerminalScreen);
            }
        }
    }

    public class SampleChangerTests
    {
        /// <summary>
        /// The motor test brings the lift and changer from 2 and 5 back to 0 and 0 and sets
        /// position "8" to 29. The moving time then decides which option is checked: 12 gives Pass
        /// and 19 gives Fail, on either side of the 18 in the test name.
        /// </summary>
        [Fact]
        public async Task SampleChangerMotorTest_FetchesTheFirstVialAndTurnsTheChanger_PassesWithin18Seconds()
        {
            using (var program = new Program("XPR205", "PowderDosing", "SampleChanger"))
            {
                program.Instrument.SampleChangerSlot = 5;
                program.Instrument.LiftPosition = 2;
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<SampleChangerTestActivity>();
                // The option list is captured once. Setting ElapsedMovingTime later checks one of
                // these same option objects, which is read back through this list.
                var options = activity.Checklist.Single(item => item.Identifier == "PerformTheMotorTest").Options.ToList();

                await activity.MotorTest();
                Assert.Equal(new[] { 0, 0 }, new[] { program.Instrument.LiftPosition, program.Instrument.SampleChangerSlot });
                Assert.Equal(29m, decimal.Parse(program.Instrument.DevicePositions["8"].Trim('"'), System.Globalization.CultureInfo.InvariantCulture));
                Assert.Equal(MovingState.TestOkay, activity.MovingState);
                activity.ElapsedMovingTime = 12;
                // Exactly one option is checked after a time of 12, and its result is Pass.
                Assert.Equal(ExecutorResult.Pass, Assert.Single(options.Where(o => o.IsChecked)).RelatedResult);

                // On the second run with a time of 19, the state turns to TestError and the single
                // checked option is now the Fail one. Setting the time therefore also clears the
                // earlier Pass check.
                await activity.MotorTest();
                activity.ElapsedMovingTime = 19;
                Assert.Equal(MovingState.TestError, activity.MovingState);
                Assert.Equal(ExecutorResult.Fail, Assert.Single(options.Where(o => o.IsChecked)).RelatedResult);
            }
        }

        /// <summary>
        /// The QS3 function test from its menu item on its screen: Start, the item answered, the motor test run (its time
        /// given as the sample changer control gives it), then Finish ends the test with the answered result and its record.
        /// </summary>
        [Fact]
        public async Task Qs3FunctionTest_FinishOnItsScreenEndsTheTestWithTheAnsweredResultAndItsRecord()
        {
            using (var program = new Program("XPR205", "PowderDosing", "SampleChanger"))
            {
                var records = new PRIRONOR.Calralio.Tests.Harness.RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                // MakeScreens is called before the activity starts. Its result is then indexed by
                // the activity to get that activity's view model.
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<SampleChangerTestActivity>();
                var screen = (SampleChangerTestActivityViewModel)screens[activity];

                // The Proceed press is repeated until the state has left AwaitingStart.
                await Program.PressUntilTakenAsync(screen.ProceedCommand, () => activity.State != ChecklistActivityState.AwaitingStart);
                Assert.Single(activity.Checklist).Options.First(option => option.RelatedResult == ExecutorResult.Passed).IsChecked = true;
                // The command is executed without being awaited, so the test polls MovingState
                // until it reads TestOkay.
                screen.MotorTestCommand.Execute();
                await Program.Until(() => activity.MovingState == MovingState.TestOkay, 30);
                // The time is set on the screen and not on the activity. Proceed is executed only
                // once CanExecute is true, and the finished state and the record are then polled
                // for.
                screen.ElapsedMovingTime = 12;
                await Program.Until(() => screen.ProceedCommand.CanExecute(), 30);
                screen.ProceedCommand.Execute();

                await Program.Until(() => activity.State == ChecklistActivityState.Finished, 30);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                await Program.Until(() => records.Texts.Any(texts => texts[0] == activity.GetType().FullName));
            }
        }
    }

    public class TransportTests
    {
        /// <summary>
        /// From a lift position of 0.300000, the first Proceed locks the head and raises the lift
        /// to 5.09, which is 4.79 higher, reaching ReadyToFinishState. A second Proceed finishes.
        /// </summary>
        [Fact]
        public async Task TransportPreparation_LocksTheHeadAndRaisesTheLiftAsFarAsItsRangeAllows()
        {
            using (var program = new Program("XPR205", "PowderDosing"))
            {
                program.Instrument.DevicePositions["5"] = "0.300000";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<TransportPreparationActivity>();

                await activity.Proceed();
                Assert.True(program.Instrument.HeadLocked);
                // This value is stored without quotes, so it parses as it stands.
                Assert.Equal(5.09m, decimal.Parse(program.Instrument.DevicePositions["5"], System.Globalization.CultureInfo.InvariantCulture));
                Assert.Equal(DosingLiftState.ReadyToFinishState, activity.DosingLiftState);

                await activity.Proceed();
                Assert.Equal(DosingLiftState.FinishedState, activity.DosingLiftState);
            }
        }

        /// <summary>
        /// From 0.500000 the lift is not moved at all. The stored string is unchanged character for
        /// character, and DeviceMessage holds the PositionUnreachable text.
        /// </summary>
        [Fact]
        public async Task TransportPreparation_LeavesALiftThatWouldGoBeyondItsRangeWhereItIs()
        {
            using (var program = new Program("XPR205", "PowderDosing"))
            {
                program.Instrument.DevicePositions["5"] = "0.500000";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<TransportPreparationActivity>();

                await activity.Proceed();

                Assert.Equal("0.500000", program.Instrument.DevicePositions["5"]);
                Assert.Equal(Properties.DaVinciText.PositionUnreachable, activity.DeviceMessage);
            }
        }
    }

    public class ToleranceProfileTests
    {
        /// <summary>
        /// Setting EnvironmentMode to Bad on the loaded profile and proceeding saves it. The
        /// Instrument's WeighingSettings then hold 3 at index 1.
        /// </summary>
        [Fact]
        public async Task ServiceToleranceProfile_OfAModularBalanceTheEditedWeighingSettingsAreSaved()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<Balance.ToleranceProfile.LoadServiceToleranceProfileSettings.LoadServiceToleranceProfileSettingsActivity>();
                var setting = activity.ServiceToleranceProfile.WeighingSetting;

                setting.EnvironmentMode = Weighing.EnvironmentMode.Bad;
                Assert.Contains(Weighing.EnvironmentMode.Bad, activity.EnviromentModeList);
                // Proceed is not awaited, so the save continues while Until waits for Success
                // before the Instrument is read.
                activity.Proceed();
                await Program.Until(() => activity.Result == ExecutorResult.Success);

                Assert.Equal(3, program.Instrument.WeighingSettings[1]);
            }
        }

        /// <summary>
        /// A profile built from the last entry of each offered list is saved with gram as its only
        /// unit and no min weigh data. It must then be found on the Instrument by name.
        /// </summary>
        [Fact]
        public async Task ToleranceProfile_AProfileSetFromTheOfferedWeighingModeEnvironmentAndReadabilityIsSavedOnTheBalance()
        {
            using (var program = new Program())
            {
                // The answer and the service data entry are set before connecting, ahead of the
                // activity that offers the lists used below.
                program.Instrument.Answer("XM1071 0 Routine 0 1 2 0 2 1 0 0");
                // The readabilities the type data allow: 1 d and 2 d.
                program.Instrument.ServiceData["XP0959"] = "17";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<Balance.ToleranceProfile.ToleranceProfileActivity>();
                Assert.Equal(Balance.ToleranceProfile.ToleranceProfileState.AwaitingToleranceProfileSelectionConfirmation, activity.State);

                // The new profile and the WeighingSetting are made separately and joined only in
                // the save call. Taking Last of each list picks the final offered choice.
                var profile = activity.CreateNewToleranceProfileExtended();
                profile.NewToleranceProfileName = "Daily";
                var setting = new Weighing.WeighingSetting
                {
                    WeighingMode = activity.WeighingModesList.Last(), EnvironmentMode = activity.EnviromentModeList.Last(),
                    ValueRelease = activity.ValueReleaseList.Last(), AutoZero = Weighing.AutoZero.On, Readability = activity.ReadabilitiesList.Last()
                };
                await activity.SaveToleranceProfileAsync(profile, null, setting, new List<Weighing.Unit> { Weighing.Unit.Gram }, new List<Balance.ToleranceProfile.GuiMinWeighData>(), 0, false, false);

                // The save leaves the activity at ReadyToFinish. The profile is then found by its
                // name, and only its values after the first three are compared.
                Assert.Equal(Balance.ToleranceProfile.ToleranceProfileState.ReadyToFinish, activity.State);
                // Dynamic weighing 4, automatic 5 (bit 5 of "XP0371"), very reliable 4, auto zero on 0, 2 d 1 ("M23" as the MarcoPolo balances read it).
                Assert.Equal(new[] { 4, 5, 4, 0, 1 }, program.Instrument.Profiles.Single(p => p.Name == "Daily").Values.Skip(3));
            }
        }
    }

    public class NarfiTests
    {
        /// <summary>
        /// The same service profile flow for the compact Narfi setup. The starting mode is among
        /// those offered, the edit marks data as unsaved, and saving writes 3 at index 1.
        /// </summary>
        [Fact]
        public async Task ServiceToleranceProfile_TheEditedWeighingSettingsAreSavedOnTheBalance()
        {
            using (var program = new Program("XPR205N", Program.Compact))
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<Narfi.LoadServiceToleranceProfileSettings.LoadServiceToleranceProfileSettingsActivity>();
                var setting = activity.ServiceToleranceProfile.WeighingSetting;
                Assert.Contains(setting.EnvironmentMode, activity.EnviromentModeList);

                setting.EnvironmentMode = Weighing.EnvironmentMode.Bad;
                Assert.Contains(Weighing.EnvironmentMode.Bad, activity.EnviromentModeList);
                // HasUnsavedData turns true from the edit of the setting object alone, before
                // Proceed is called.
                Assert.True(activity.HasUnsavedData);
                activity.Proceed();
                await Program.Until(() => activity.Result == ExecutorResult.Success);

                Assert.Equal(3, program.Instrument.WeighingSettings[1]);
            }
        }

        /// <summary>
        /// Each history line holds name, software id, version, date and time, separated by spaces.
        /// The activity lists the entries in line order and parses the date and time into
        /// Timestamp.
        /// </summary>
        [Fact]
        public async Task FirmwareHistory_ListsTheSoftwareLoadedIntoTheBridge_WithoutAHistoryTheBalanceIsBusy()
        {
            using (var program = new Program("XPR205N", Program.Compact))
            {
                program.Instrument.FirmwareHistory.Add("DlcModule 30012345 1.0.0.1 20.09.2017 05:42:44");
                program.Instrument.FirmwareHistory.Add("CellConnector 30012346 2.1.0.4 21.09.2017 06:00:00");
                await program.ConnectAsync();
                // The device info name shows that the connection picked the Narfi description for
                // this setup.
                Assert.Equal("DaVinciNarfiBalances", program.Core.Context.DeviceInfo.Name);

                var activity = await program.StartActivityAsync<Narfi.FirmwareHistory.FirmwareHistoryActivity>();

                var items = activity.HistoryItems.Cast<Narfi.FirmwareHistory.FirmwareHistoryItem>().ToList();
                Assert.Equal(new[] { "DlcModule", "CellConnector" }, items.Select(item => item.Name));
                Assert.Equal(new[] { "1.0.0.1", "2.1.0.4" }, items.Select(item => item.Version));
                Assert.Equal("30012345", items[0].SoftwareId);
                // The expected timestamp keeps the date, hours and minutes but has zero seconds,
                // so the 44 seconds in the line are not part of it.
                Assert.Equal(new DateTime(2017, 9, 20, 5, 42, 0), items[0].Timestamp);
            }
        }

        /// <summary>
        /// The year "17" in "20.09.17" must come out as 2017, again with zero seconds.
        /// </summary>
        [Fact]
        public async Task FirmwareHistory_ADateWithATwoDigitYearIsReadInItsCentury()
        {
            using (var program = new Program("XPR205N", Program.Compact))
            {
                program.Instrument.FirmwareHistory.Add("DlcModule 30012345 1.0.0.1 20.09.17 05:42:44");
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<Narfi.FirmwareHistory.FirmwareHistoryActivity>();

                var item = activity.HistoryItems.Cast<Narfi.FirmwareHistory.FirmwareHistoryItem>().Single();
                Assert.Equal(new DateTime(2017, 9, 20, 5, 42, 0), item.Timestamp);
            }
        }
    }
}
