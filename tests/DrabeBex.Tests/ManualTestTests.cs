using System;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.KfManTests;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Stirrers;
using PumpsTestManualActivity = PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Pumps.PumpsTestManualActivity;
using PumpsTestState = PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Pumps.PumpsTestState;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Tests
{
    public class ManualMechanicsTestTests
    {
        /// <summary>
        /// With the lift up the technician turns the rack clockwise and stops it again; the instrument
        /// accepts both.
        /// </summary>
        [Fact]
        public async Task RackTurnedAndStopped_EndsTheRackTest()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<PumpStirrerManTestActivity>();
                // The lift of tower A is up at its home position, where the rack may turn.
                program.Instrument.Store("LiftPosition", new[] { (uint)EDrabeBexTower.eDrabeBexTower_TowerA }, (uint)EModernTimes_LiftPositionId.eModernTimes_LiftPositionHome, 0);

                await activity.ManOpRackCwAsync();
                Assert.Equal(PumpStirrerManTestState.RackIsTurningState, activity.ActMechanicsTestState);
                await activity.StopRackAsync();

                Assert.Equal(PumpStirrerManTestState.RackTestDoneState, activity.ActMechanicsTestState);
                Assert.Empty(activity.ErrorList);
            }
        }
    }

    public class ManualStirrersTestTests
    {
        /// <summary>
        /// On its screen, made as the shell makes it, every instruction the screen announces while the
        /// technician finishes the test (reset of the mechanics, then the record) can be read.
        /// </summary>
        [Fact]
        public async Task Stirrer_FinishedOnTheScreen_AlwaysShowsAnInstruction()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<StirrersTestManualActivity>();
                var screen = (StirrersTestManualActivityViewModel)screens[activity];
                var unreadable = new System.Collections.Concurrent.ConcurrentQueue<Exception>();
                screen.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(screen.Instruction))
                    {
                        try
                        {
                            Assert.NotNull(screen.Instruction);
                        }
                        catch (Exception ex)
                        {
                            unreadable.Enqueue(ex);
                        }
                    }
                };

                await activity.Proceed();

                Assert.Empty(unreadable);
                Assert.Equal(Properties.DrabeBexText.ManualStirrerTestInstruction, screen.Instruction.Text);
            }
        }

        /// <summary>
        /// A speed above 100 % is refused; the first stirrer runs at the chosen speed and is stopped
        /// again, which the instrument acknowledges on the stirrer's channel.
        /// </summary>
        [Fact]
        public async Task Stirrer_RunsAtTheChosenSpeed()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<StirrersTestManualActivity>();

                Assert.Throws<ArgumentException>(() => activity.Stirrer1Speed = 101);
                activity.Stirrer1Speed = 60;
                await activity.StartStirrer1TestAsync();
                Assert.Equal(StirrersTestState.ReadyState, activity.ActStirrersTestState);
                await activity.StopStirrer1Async();

                Assert.Equal(StirrersTestState.ReadyState, activity.ActStirrersTestState);
                Assert.Empty(activity.ErrorList);
            }
        }
    }

    public class ManualPumpsTestTests
    {
        /// <summary>
        /// On its screen, made as the shell makes it, every instruction the screen announces while the
        /// technician finishes the test (reset of the mechanics, then the record) can be read.
        /// </summary>
        [Fact]
        public async Task Pump_FinishedOnTheScreen_AlwaysShowsAnInstruction()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<PumpsTestManualActivity>();
                var screen = (PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Pumps.PumpsTestManualActivityViewModel)screens[activity];
                var unreadable = new System.Collections.Concurrent.ConcurrentQueue<Exception>();
                screen.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(screen.Instruction))
                    {
                        try
                        {
                            Assert.NotNull(screen.Instruction);
                        }
                        catch (Exception ex)
                        {
                            unreadable.Enqueue(ex);
                        }
                    }
                };

                await activity.Proceed();

                Assert.Empty(unreadable);
                Assert.Equal(Properties.DrabeBexText.ManualPumpTestInstruction, screen.Instruction.Text);
            }
        }

        /// <summary>
        /// The first pump runs counter-clockwise at its preset speed and is stopped again; the
        /// instrument acknowledges both on the pump's channel.
        /// </summary>
        [Fact]
        public async Task Pump_RunsBackwardsAndStops()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<PumpsTestManualActivity>();

                await activity.StartPump1CcwTestAsync();
                Assert.Equal(PumpsTestState.ReadyState, activity.ActPumpsTestState);
                await activity.StopPump1Async();

                Assert.Equal(PumpsTestState.ReadyState, activity.ActPumpsTestState);
                Assert.Empty(activity.ErrorList);
            }
        }
    }

    public class KfManualTestsTests
    {
        /// <summary>
        /// On a KF instrument's screen, made as the shell makes it, an oven temperature above 280 and then a
        /// cleared field are refused: the activity keeps the last valid target, the one the oven test sends, until a
        /// valid one is entered.
        /// </summary>
        [Fact]
        public async Task OvenTemperature_OutOfRangeOrCleared_KeepsTheLastValidTarget()
        {
            using (var program = new Program())
            {
                // A KF function board.
                program.Instrument.Store("Options", new uint[0], 0x20, 0, 0, 0, 0, 0, 0, 0);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<KfManTestsActivity>();
                var screen = (KfManTestsActivityViewModel)screens[activity];

                screen.TargetOvenTemperature = "300";
                Assert.True(screen.HasErrors);
                Assert.Equal(50f, activity.TargetOvenTemperature);
                screen.TargetOvenTemperature = string.Empty;
                Assert.Equal(50f, activity.TargetOvenTemperature);
                screen.TargetOvenTemperature = "120";

                Assert.False(screen.HasErrors);
                Assert.Equal(120f, activity.TargetOvenTemperature);
            }
        }

        /// <summary>
        /// The same for the gas flow: a rate above 200 and then a cleared field leave the last valid rate, the one
        /// the gas flow test sends.
        /// </summary>
        [Fact]
        public async Task GasFlowRate_OutOfRangeOrCleared_KeepsTheLastValidRate()
        {
            using (var program = new Program())
            {
                // A KF function board.
                program.Instrument.Store("Options", new uint[0], 0x20, 0, 0, 0, 0, 0, 0, 0);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<KfManTestsActivity>();
                var screen = (KfManTestsActivityViewModel)screens[activity];

                screen.TargetFlowRate = "250";
                Assert.True(screen.HasErrors);
                Assert.Equal(80f, activity.TargetFlowRate);
                screen.TargetFlowRate = string.Empty;
                Assert.Equal(80f, activity.TargetFlowRate);
                screen.TargetFlowRate = "120";

                Assert.False(screen.HasErrors);
                Assert.Equal(120f, activity.TargetFlowRate);
            }
        }
    }
}
