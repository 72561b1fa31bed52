using System.Linq;
using System.Threading.Tasks;
using jalraRio;
using ModernTimes.dev.INTERFACE;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseTestActivity;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.BarcodeRfId;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Mechanics;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.CoverUps;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Pumps;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Stirrers;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Sensors;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Tests
{
    public class PumpsTestTests
    {
        /// <summary>
        /// The stand-in has no pump on the first output: the test fails with the instrument library's reason.
        /// </summary>
        [Fact]
        public async Task PumpTest_PumpMissing_FailsWithTheInstrumentsReason()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<PumpsTestActivity>();

                await activity.StartPump1TestAsync();
                await activity.Proceed();

                Assert.Equal(PumpsTestState.PumpTestFailedState, activity.ActPumpsTestState);
                Assert.Equal(ExecutorResult.Failed, activity.Checklist.First().Options.First(option => option.IsChecked).RelatedResult);
                Assert.Contains("not present", activity.ErrorList.Single().ItemText3);
                Assert.Equal(8, activity.PumpTestResults.Count);
            }
        }
    }

    public class AutoMechanicsTestTests
    {
        /// <summary>
        /// A Pro without KF or PX board: a tower test with a rack on the instrument asks to remove the
        /// rack and leaves the tower's result not available.
        /// </summary>
        [Fact]
        public async Task TowerTest_WithARackMounted_AsksToRemoveIt()
        {
            using (var program = new Program())
            {
                // Tower A is in place (its two presence sensors answer).
                program.Instrument.Store("SensorValueTest", new uint[] { 30 }, 1);
                program.Instrument.Store("SensorValueTest", new uint[] { 35 }, 1);
                program.Instrument.Store("RackPresent", new uint[0], 1);
                program.Instrument.Store("RackType", new uint[0], (uint)EModernTimes_RackType.eModernTimes_Rack_3_34_100mL, 0, 0);
                await program.ConnectAsync();
                var activity = await program.StartAsync<AutoMechanicsTestActivity>();

                await activity.AutoOpTowerAAsync();

                Assert.Equal(AutoMechanicsTestState.RemoveRackState, activity.ActAutoMechanicsTestState);
                Assert.Equal(ExecutorResult.NotAvailable, activity.Checklist.Single(item => item.Identifier == "TowerATest").Options.Single(option => option.IsChecked).RelatedResult);
                Assert.Empty(activity.ErrorList);
                await activity.Proceed();
                Assert.Equal(ChecklistActivityState.Finished, activity.State);
            }
        }

        /// <summary>
        /// A KF Pro from the menu, its screen made as the shell makes it: arm A's home light barrier is stuck, so
        /// its test fails; the screen offers Reset mechanics, after which the test can run again and Proceed ends
        /// it with its failed result and record.
        /// </summary>
        [Fact]
        public async Task ArmTest_Failed_ResetMechanicsLetsTheTestGoOnAndEnd()
        {
            using (var program = new Program())
            {
                program.Instrument.Store("Options", new uint[0], 0x20, 0, 0, 0, 0, 0, 0, 0);
                // Arm A is in place (presence and surface sensors); its home light barrier always reads blocked.
                foreach (uint sensor in new uint[] { 29, 34, (uint)EModernTimes_SensorId.eModernTimes_SurfaceDetectionOuterFrontMiddleTowerA, (uint)EModernTimes_SensorId.eModernTimes_SurfaceInitializationOuterFrontMiddleTowerA, (uint)EModernTimes_SensorId.eModernTimes_HomePositionArmSensorA })
                {
                    program.Instrument.Store("SensorValueTest", new[] { sensor }, 1);
                }
                var records = new ChecklistTests.RecordTypes();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<AutoMechanicsTestActivity>();
                var screen = (AutoMechanicsTestActivityViewModel)screens[activity];

                screen.RunArmTestAAsyncCommand.Execute();
                for (int i = 0; i < 300 && activity.ActAutoMechanicsTestState != AutoMechanicsTestState.ArmATestFailedState; i++) await Task.Delay(100);
                Assert.Equal(ExecutorResult.Failed, activity.Checklist.Single(item => item.Identifier == "ArmATest").Options.Single(option => option.IsChecked).RelatedResult);
                Assert.True(screen.ResetMechanicsAsyncCommand.CanExecute());
                screen.ResetMechanicsAsyncCommand.Execute();
                for (int i = 0; i < 300 && activity.ActAutoMechanicsTestState != AutoMechanicsTestState.ReadyState; i++) await Task.Delay(100);
                Assert.True(screen.RunArmTestAAsyncCommand.CanExecute());
                screen.ProceedCommand.Execute();
                for (int i = 0; i < 300 && activity.State != ChecklistActivityState.Finished; i++) await Task.Delay(100);

                Assert.Equal(ChecklistActivityState.Finished, activity.State);
                Assert.Equal(ExecutorResult.Failed, activity.Result);
                Assert.Contains(typeof(AutoMechanicsTestActivity).FullName, records);
            }
        }
    }

    public class StirrersTestTests
    {
        /// <summary>
        /// The stand-in has no stirrers: the chosen second stirrer's test fails on its own item, with
        /// the instrument library's reason and the three set-point rows; the test then finishes.
        /// </summary>
        [Fact]
        public async Task StirrerTest_StirrerMissing_FailsTheChosenStirrer()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<StirrersTestActivity>();

                await activity.StartStirrer2TestAsync();
                await activity.Proceed();

                Assert.Equal(StirrersTestState.StirrerTestFailedState, activity.ActStirrersTestState);
                Assert.Equal(ExecutorResult.Failed, activity.Checklist.Single(item => item.Identifier == "Stirrer2Test").Options.Single(option => option.IsChecked).RelatedResult);
                Assert.Equal(ExecutorResult.Skipped, activity.Checklist.Single(item => item.Identifier == "Stirrer1Test").Options.Single(option => option.IsChecked).RelatedResult);
                Assert.Equal(DrabeBexText.Stirrer + " 2", activity.ErrorList.Single().ItemText1);
                Assert.Contains("not present", activity.ErrorList.Single().ItemText3);
                Assert.Equal(3, activity.StirrerTestResults.Count);
                await activity.Proceed();
                Assert.Equal(ChecklistActivityState.Finished, activity.State);
            }
        }
    }

    public class CoverUpsTestTests
    {
        /// <summary>
        /// The stand-in has no cover-ups: the third cover-up's test fails on its own item with the
        /// four magnet voltage rows.
        /// </summary>
        [Fact]
        public async Task CoverUpTest_CoverUpMissing_FailsTheChosenCoverUp()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<CoverUpsTestActivity>();

                await activity.StartCoverUp3TestAsync();
                await activity.Proceed();

                Assert.Equal(CoverUpsTestState.CoverUpTestFailedState, activity.ActCoverUpsTestState);
                Assert.Equal(ExecutorResult.Fail, activity.Checklist.Single(item => item.Identifier == "CoverUp3Test").Options.First(option => option.IsChecked).RelatedResult);
                Assert.Equal(DrabeBexText.CoverUp3Test, activity.ErrorList.Single().ItemText1);
                Assert.Equal(4, activity.CoverUpTestResults.Count);
            }
        }

        /// <summary>
        /// On its screen, made as the shell makes it, the first cover-up's test is started and run with Next; the
        /// stand-in has no cover-ups, so it fails on the first item.
        /// </summary>
        [Fact]
        public async Task FirstCoverUpTest_StartedOnTheScreen_RunsWithNext()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<CoverUpsTestActivity>();
                var screen = (CoverUpsTestActivityViewModel)screens[activity];

                screen.StartCoverUp1TestAsyncCommand.Execute();
                Assert.True(screen.ProceedCommand.CanExecute());
                screen.ProceedCommand.Execute();
                for (int i = 0; i < 300 && activity.ActCoverUpsTestState != CoverUpsTestState.CoverUpTestFailedState; i++) await Task.Delay(100);

                Assert.Equal(ExecutorResult.Fail, activity.Checklist.Single(item => item.Identifier == "CoverUp1Test").Options.First(option => option.IsChecked).RelatedResult);
            }
        }
    }

    public class BasicTestTests
    {
        /// <summary>
        /// A Pro has no barcode interface item; the power supply test reads the instrument's supply
        /// voltage and current and passes within the library's tolerances.
        /// </summary>
        [Fact]
        public async Task PowerSupplyTest_ReadsTheSupplyAndPasses()
        {
            using (var program = new Program())
            {
                program.Instrument.Store("SensorValueTest", new[] { (uint)EModernTimes_SensorStateTest.ADC_Voltage }, 24000);
                program.Instrument.Store("SensorValueTest", new[] { (uint)EModernTimes_SensorStateTest.ADC_Current }, 150);
                await program.ConnectAsync();
                var activity = await program.StartAsync<BaseTestActivity.BaseTestActivity>();

                await activity.RunPowerTestAsync();

                Assert.Equal(new[] { "StatusTest", "UsbTest", "PowerSupplyTest" }, activity.Checklist.Select(item => item.Identifier).ToArray());
                Assert.Equal(ExecutorResult.Pass, activity.Checklist.Single(item => item.Identifier == "PowerSupplyTest").Options.First(option => option.IsChecked).RelatedResult);
                Assert.Equal(new[] { "24.0 " + DrabeBexText.VoltUnit, "150.0 " + DrabeBexText.MilliAmpereUnit }, activity.PowerSupplyTestResults.Select(row => row.ValueString).ToArray());
                Assert.Empty(activity.ErrorList);
            }
        }
    }

    public class AutoSensorsTestTests
    {
        /// <summary>
        /// Tower A is in place but no rack is mounted: its beaker detection test asks to mount the rack
        /// first and records nothing.
        /// </summary>
        [Fact]
        public async Task BeakerDetectionTest_WithoutRack_AsksToMountIt()
        {
            using (var program = new Program())
            {
                program.Instrument.Store("SensorValueTest", new uint[] { 30 }, 1);
                program.Instrument.Store("SensorValueTest", new uint[] { 35 }, 1);
                await program.ConnectAsync();
                var activity = await program.StartAsync<AutoSensorsTestActivity>();

                await activity.StartBeakerDetectionATestAsync();
                await activity.Proceed();

                Assert.Equal(AutoSensorsTestState.MountRackState, activity.ActAutoSensorsTestState);
                Assert.Equal(ExecutorResult.NA, activity.Checklist.Single(item => item.Identifier == "BeakerDetectionTestA").Options.First(option => option.IsChecked).RelatedResult);
                Assert.Empty(activity.ErrorList);
                await activity.Proceed();
                Assert.Equal(ChecklistActivityState.Finished, activity.State);
            }
        }

        /// <summary>
        /// A KF Pro from the menu, its screen made as the shell makes it: after one passing vial detection the
        /// vial item holds its pass alone, and the screen's Proceed ends the test with its result and record.
        /// </summary>
        [Fact]
        public async Task VialDetectionTest_Passed_ProceedEndsTheTestWithItsResultAndRecord()
        {
            using (var program = new Program())
            {
                // A KF function board, a rack and a vial on tower A.
                program.Instrument.Store("Options", new uint[0], 0x20, 0, 0, 0, 0, 0, 0, 0);
                program.Instrument.Store("RackPresent", new uint[0], 1);
                program.Instrument.Store("RackType", new uint[0], (uint)EModernTimes_RackType.eModernTimes_Rack_3_34_100mL, 0, 0);
                program.Instrument.Store("BeakerPresent", new uint[] { 0 }, 1);
                var records = new ChecklistTests.RecordTypes();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<AutoSensorsTestActivity>();
                var screen = (AutoSensorsTestActivityViewModel)screens[activity];

                screen.StartBeakerDetectionATestAsyncCommand.Execute();
                screen.ProceedCommand.Execute();
                for (int i = 0; i < 300 && !screen.ProceedCommand.CanExecute(); i++) await Task.Delay(100);
                Assert.Equal(AutoSensorsTestState.ReadyState, activity.ActAutoSensorsTestState);
                Assert.Equal(ExecutorResult.Pass, activity.Checklist.Single(item => item.TextKey == "DrabeBex:VialDetectionTestReturned").Options.Single(option => option.IsChecked).RelatedResult);
                screen.ProceedCommand.Execute();
                for (int i = 0; i < 300 && activity.State != ChecklistActivityState.Finished; i++) await Task.Delay(100);

                Assert.Equal(ChecklistActivityState.Finished, activity.State);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Contains(typeof(AutoSensorsTestActivity).FullName, records);
            }
        }
    }

    public class BarcodeRfIdTestTests
    {
        /// <summary>
        /// The outer barcode reader's test sends its test characters over the reader's RS232 channel,
        /// which the stand-in loops back: the test passes and the checklist item shows it.
        /// </summary>
        [Fact]
        public async Task BarcodeOuterTest_ReadsBackItsTestDataAndPasses()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<BarcodeRfIdTestActivity>();

                await activity.StartBarcodeOuterTestAsync();
                await activity.Proceed();

                Assert.Equal(BarcodeRfIdTestState.ReadyState, activity.ActBarcodeRfIdTestState);
                Assert.Equal(ExecutorResult.Ok, activity.Checklist.Single(item => item.Identifier == "BarcodeOuterTest").Options.First(option => option.IsChecked).RelatedResult);
                Assert.Empty(activity.ErrorList);
            }
        }
    }
}
