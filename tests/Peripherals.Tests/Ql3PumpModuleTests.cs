/*
 * Exercises the QL3 pump module classes through a Program built for the QL3 model: the home
 * identification and its connect record, writing a serial number, the pump module test with its
 * pressure steps, manual pressure setting, and the pressure display tool. Tests steer the outcome
 * by setting properties of program.Instrument (Leaking, PumpMaximumBar, PumpSetPressureBar,
 * PumpRunning) before connecting. They then check the activity state, step statuses, checklist
 * result and the lines the instrument received. States that change after the awaited call has
 * returned are polled with Program.Until rather than asserted at once.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Peripherals.Properties;
using PRIRONOR.Calralio.Peripherals.Ql3PumpModule;
using PRIRONOR.Calralio.Peripherals.Ql3PumpModule.HomeScreen;
using PRIRONOR.Calralio.Peripherals.Ql3PumpModule.PressureDisplay;
using PRIRONOR.Calralio.Peripherals.Ql3PumpModule.SerialNumber;
using Xunit;

namespace PRIRONOR.Calralio.Peripherals.Tests
{
    public class Ql3HomeTests
    {
        [Fact]
        public async Task Connect_LoadsThePumpModule_HomeShowsItsIdentificationAndRecordsTheConnect()
        {
            using (var program = new Program(Program.Ql3))
            {
                await program.ConnectAsync();

                Assert.Equal("Ql3PumpModule", program.Core.Context.DeviceInfo.Name);
                Assert.IsType<PeripheralInstrumentData>(program.Core.Context.Device);
                var home = Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
                // The connect record can come after ConnectAsync returns, so it is polled for
                // before Single demands exactly one.
                await Program.Until(() => program.Records.Texts.Count > 0);
                Assert.True(home.IsConnected);
                var state = home.Ql3PumpModuleState;
                Assert.Equal(Program.Ql3, state.InstrumentType);
                Assert.Equal("1.6.2", state.SwVersion);
                Assert.Equal("11.4.0.2", state.Tdnr);
                Assert.Equal(Program.SerialNumber, state.SrNumber);
                var record = program.Records.Texts.Single();
                Assert.Equal(typeof(Ql3PumpModuleState).FullName, record[0]);
                Assert.Equal("Base:Connect", record[1]);
                // "QL3 Pump" is the module name Program adds to Instrument.Modules for the QL3
                // model.
                Assert.Contains("QL3 Pump", record);
            }
        }
    }

    public class Ql3SerialNumberTests
    {
        [Fact]
        public async Task SerialNumber_WritesTheNewNumberIntoTheModule_RestartsItAndRecordsIt()
        {
            using (var program = new Program(Program.Ql3))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SerialNumberActivity>();
                Assert.Equal(Program.SerialNumber, activity.CurrentDeviceSerialNumber);
                // The new number starts equal to the current one, so nothing counts as unsaved
                // until it is changed.
                Assert.False(activity.HasUnsavedData);

                activity.NewDeviceSerialNumber = "QL3-0002";
                Assert.True(activity.HasUnsavedData);
                await activity.Finish();

                Assert.Equal(SerialNumberState.Finished, activity.State);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal("QL3-0002", program.Instrument.SerialNumber);
                // ReceivedLines keeps each line the instrument got, so this shows Finish reached
                // the module itself.
                Assert.Contains("XP0400", program.Instrument.ReceivedLines);
                var record = program.Records.Texts.Last();
                Assert.Equal(typeof(SerialNumberActivity).FullName, record[0]);
                Assert.Contains("QL3-0002", record);
            }
        }

        [Fact]
        public async Task NumberWithOtherCharactersOrTooLongIsRefusedByTheForm_AModuleThatIsGoneLeavesTheActivityInError()
        {
            using (var program = new Program(Program.Ql3))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SerialNumberActivity>();
                // Counting the records now lets the end of the test prove that the failed Finish
                // wrote none.
                int records = program.Records.Texts.Count;

                // The space is refused, and the thirteen-character "QL3-000200003" is refused for
                // its length.
                Assert.Throws<ArgumentException>(() => activity.NewDeviceSerialNumber = "QL3 0002");
                Assert.Throws<ArgumentException>(() => activity.NewDeviceSerialNumber = "QL3-000200003");
                // Refused values leave the property as it was, which is still the current serial
                // number P0000815.
                Assert.Equal(Program.SerialNumber, activity.NewDeviceSerialNumber);

                activity.NewDeviceSerialNumber = "QL3-0002";
                program.SwitchOffInstrument();
                // With the module off, Finish does not throw as the EasyScanFlex activity does; it
                // leaves the activity in Error with the number still unsaved.
                await activity.Finish();

                Assert.Equal(SerialNumberState.Error, activity.State);
                Assert.True(activity.HasUnsavedData);
                Assert.Equal(Program.SerialNumber, program.Instrument.SerialNumber);
                Assert.Equal(records, program.Records.Texts.Count);
            }
        }
    }

    public class Ql3PumpModuleTestTests
    {
        /// <summary>
        /// The array gives the steps by index; each test here expects four of them.
        /// </summary>
        private static IQl3PumpTestStepResult[] Steps(Ql3PumpModuleTestActivity activity) => activity.PumpTestStepResults.ToArray();

        /// <summary>
        /// Single throws unless the checklist has exactly one entry with exactly one checked
        /// option, so this also asserts that the choice is unambiguous.
        /// </summary>
        private static ExecutorResult Checked(Ql3PumpModuleTestActivity activity) => activity.Checklist.Single().Options.Single(option => option.IsChecked).RelatedResult;

        /// <summary>
        /// Connects, starts the test activity, checks that it begins in preparation and proceeds
        /// out of it; ProceedOutOfPreparation shows this lands in ReadyState.
        /// </summary>
        private static async Task<Ql3PumpModuleTestActivity> PreparedAsync(Program program)
        {
            await program.ConnectAsync();
            var activity = await program.StartAsync<Ql3PumpModuleTestActivity>();
            Assert.Equal(Ql3PumpModuleTestState.InPreparationState, activity.Ql3PumpModuleTestState);
            activity.Proceed();
            return activity;
        }

        /// <summary>
        /// The steps 0.3, 0.4 and 0.6 bar hold 5 s each, the leakage check holds 0.5 bar for 60 s.
        /// </summary>
        [Fact]
        public async Task PumpModuleTest_ATightModuleReachingEveryPressurePasses()
        {
            using (var program = new Program(Program.Ql3))
            {
                var activity = await PreparedAsync(program);

                await activity.TestSequence();

                Assert.Equal(Ql3PumpModuleTestState.TestPassedState, activity.Ql3PumpModuleTestState);
                // Each of the four steps reports status 2 on a tight module; the leaking and
                // refusing tests get 3 for all four.
                Assert.Equal(new[] { 2, 2, 2, 2 }, Steps(activity).Select(step => step.Status));
                // The fourth step's text is built from the localized Pressure and Bar strings with
                // the value 0.6.
                Assert.Equal(PeripheralsText.Pressure + ": 0.6 " + PeripheralsText.Bar, Steps(activity)[3].IdentifierText);
                // The exact line the instrument must have received during the sequence.
                Assert.Contains("XM0045 0 0.2 0.5", program.Instrument.ReceivedLines);
                // The sequence leaves the pump stopped once it ends.
                Assert.False(program.Instrument.PumpRunning);
                // The sequence checks the checklist option itself, so Finish below can pass
                // without a user choice.
                Assert.Equal(ExecutorResult.Pass, Checked(activity));

                await activity.Finish();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(typeof(Ql3PumpModuleTestActivity).FullName, program.Records.Texts.Last()[0]);
            }
        }

        [Fact]
        public async Task ProceedOutOfPreparation_TurnsTheButtonFromNextToFinish()
        {
            using (var program = new Program(Program.Ql3))
            {
                await program.ConnectAsync();
                // The screens are made before the activity starts, so that a view model exists for
                // it and can be looked up by the activity.
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<Ql3PumpModuleTestActivity>();
                var screen = (Ql3PumpModuleTestActivityViewModel)screens[activity];
                Assert.Equal(Calralio.Properties.Text.Next, screen.ProceedLabel);
                string shown = null;
                // Records the label each time ProceedLabel changes; changes of other properties
                // keep the last value seen.
                screen.PropertyChanged += (sender, e) => shown = e.PropertyName == nameof(screen.ProceedLabel) ? screen.ProceedLabel : shown;

                // The state is asserted right after Execute, so the command must have moved the
                // activity to ReadyState by the time it returns.
                screen.ProceedCommand.Execute();

                Assert.Equal(Ql3PumpModuleTestState.ReadyState, activity.Ql3PumpModuleTestState);
                Assert.Equal(Calralio.Properties.Text.Finish, shown);
            }
        }

        [Fact]
        public async Task ModuleReportingLeakage_EndsTheTestFailed()
        {
            using (var program = new Program(Program.Ql3))
            {
                // Leakage is set before connecting, so the module leaks from the first step.
                program.Instrument.Leaking = true;
                var activity = await PreparedAsync(program);

                await activity.TestSequence();

                Assert.Equal(new[] { 3, 3, 3, 3 }, Steps(activity).Select(step => step.Status));
                Assert.Equal(ExecutorResult.Fail, Checked(activity));
                // LeakageErrorState is polled because it may be set after TestSequence has
                // returned.
                await Program.Until(() => activity.Ql3PumpModuleTestState == Ql3PumpModuleTestState.LeakageErrorState);
            }
        }

        [Fact]
        public async Task ModuleRefusingThePressure_EndsTheTestFailedWithTheDevicesMessage()
        {
            using (var program = new Program(Program.Ql3))
            {
                // 0.25 bar is below the lowest step of 0.3 bar, so no step can reach its pressure.
                program.Instrument.PumpMaximumBar = 0.25m;
                var activity = await PreparedAsync(program);

                await activity.TestSequence();

                Assert.Equal(Ql3PumpModuleTestState.TestFailedState, activity.Ql3PumpModuleTestState);
                Assert.Equal(new[] { 3, 3, 3, 3 }, Steps(activity).Select(step => step.Status));
                Assert.Equal(ExecutorResult.Fail, Checked(activity));
                // The module's own status text is passed on to DeviceMessage.
                Assert.Contains("status L", activity.DeviceMessage);
                Assert.False(program.Instrument.PumpRunning);
            }
        }

        [Fact]
        public async Task SetPressure_BuildsUpTheSelectedPressure_ReleaseLetsItDown_EightTenthsBarIsOverpressure()
        {
            using (var program = new Program(Program.Ql3))
            {
                var activity = await PreparedAsync(program);

                // 0.5 bar is within the module's range, so the activity stays in ReadyState while
                // the pressure builds up.
                activity.SelectedPressure = FixPressures.NullPointFive;
                await activity.SetSelectedPressure();
                await Program.Until(() => activity.ActualPressure == 0.5m && activity.IsUnderPressure);
                Assert.Equal(Ql3PumpModuleTestState.ReadyState, activity.Ql3PumpModuleTestState);

                await activity.ReleasePressure();
                await Program.Until(() => !activity.IsUnderPressure);

                // 0.8 bar drives the activity into OverPressureState, where ActualSystemState
                // reads 3.
                activity.SelectedPressure = FixPressures.NullPointEight;
                await activity.SetSelectedPressure();
                await Program.Until(() => activity.Ql3PumpModuleTestState == Ql3PumpModuleTestState.OverPressureState);
                Assert.Equal(3u, activity.ActualSystemState);
            }
        }
    }

    public class Ql3PressureDisplayTests
    {
        /// <summary>
        /// Starts the tool by its type's full name and fetches its view model from Core by the view
        /// model's full name.
        /// </summary>
        private static async Task<PressureDisplayViewModel> StartDisplayAsync(Program program)
        {
            await program.ConnectAsync();
            await program.Core.StartToolAsync(typeof(PressureDisplay).FullName);
            return (PressureDisplayViewModel)program.Core.RetrieveInstance<IViewModel>(typeof(PressureDisplayViewModel).FullName);
        }

        [Fact]
        public async Task PressureDisplay_ShowsThePumpsPressureAndFollowsIt()
        {
            using (var program = new Program(Program.Ql3))
            {
                // The pressure and the running pump are set before connecting, so the display's
                // first reading is already 0.4 bar.
                program.Instrument.PumpSetPressureBar = 0.4m;
                program.Instrument.PumpRunning = true;
                var display = await StartDisplayAsync(program);

                // 0.40m keeps its two decimals when formatted, so the text is "0.40" or "0,40"
                // depending on the current culture.
                await Program.Until(() => display.DisplayText == 0.40m.ToString(CultureInfo.CurrentCulture));
                Assert.True(display.IsInStableSymbolVisible);
                program.Instrument.PumpSetPressureBar = 0.6m;
                await Program.Until(() => display.DisplayText == 0.60m.ToString(CultureInfo.CurrentCulture));

                // Stopping the tool clears the text to empty rather than to the no-value text.
                program.Core.StopTool(typeof(PressureDisplay).FullName);
                await Program.Until(() => display.DisplayText == "");
            }
        }

        [Fact]
        public async Task ModuleSwitchedOff_DisplaysNoValue()
        {
            using (var program = new Program(Program.Ql3))
            {
                var display = await StartDisplayAsync(program);
                // With the pump not running, the display shows 0.00 formatted in the current
                // culture.
                await Program.Until(() => display.DisplayText == 0.00m.ToString(CultureInfo.CurrentCulture));

                program.SwitchOffInstrument();

                // Once the module is off, the display shows the no-value text from the Balance
                // resources and hides the stable symbol.
                await Program.Until(() => display.DisplayText == Balance.Properties.Text.NoValueAvailable);
                Assert.False(display.IsInStableSymbolVisible);
            }
        }
    }
}
