using System.Linq;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.ArmRack;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.GasFlow;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RinsingStation;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RotationPosition;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.Tower;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Tests
{
    /// <summary>
    /// The tower (Z) adjustment on a Pro with a 34-beaker rack: the stand-in's tower A lift rests on the
    /// beakers at a position the test gives it, the adjustment saves the lift's offset from the rack's nominal
    /// beaker position.
    /// </summary>
    public class TowerAdjustmentTests
    {
        private const uint TowerAMotor = 2;

        private static async Task<TowerAdjustmentActivity> StartAdjustmentAsync(Program program, int liftOffset, bool rackMounted = true)
        {
            if (rackMounted)
            {
                program.Instrument.Store("RackPresent", new uint[0], 1);
                program.Instrument.Store("RackType", new uint[0], (uint)EModernTimes_RackType.eModernTimes_Rack_3_34_100mL, 0, 0);
            }
            await program.ConnectAsync();
            int nominal = RackParameters.CalcStepsZatBeakerPosition(EModernTimes_RackType.eModernTimes_Rack_3_34_100mL, 0);
            program.Instrument.Store("AbsPosition", new[] { TowerAMotor }, (uint)(nominal + liftOffset));
            var activity = await program.StartAsync<TowerAdjustmentActivity>();
            activity.BeakerHeight = 120;
            return activity;
        }

        private static ExecutorResult ChosenResult(TowerAdjustmentActivity activity)
        {
            return activity.Checklist.Single().Options.Single(option => option.IsChecked).RelatedResult;
        }

        [Fact]
        public async Task Adjustment_SavesTheLiftsOffsetOnTheBeakersAndPasses()
        {
            using (var program = new Program())
            {
                var activity = await StartAdjustmentAsync(program, 50);

                await activity.Proceed();
                Assert.Equal(TowerAdjustmentState.StartZAdjustmentDoneState, activity.ActTowerAdjustmentState);
                await activity.Proceed();

                Assert.Equal(TowerAdjustmentState.ReadyToFinishState, activity.ActTowerAdjustmentState);
                Assert.Equal(ExecutorResult.Passed, ChosenResult(activity));
                Assert.Equal(50, program.JalraRio.getMotorAdjustment(TowerAMotor));
                await activity.Proceed();
                Assert.Equal(ExecutorResult.Passed, activity.Result);
            }
        }

        [Fact]
        public async Task Adjustment_OffsetBeyondTheTolerance_IsNotSavedAndFails()
        {
            using (var program = new Program())
            {
                var activity = await StartAdjustmentAsync(program, 500);

                await activity.Proceed();
                await activity.Proceed();

                Assert.Equal(TowerAdjustmentState.FatalZAdjustmentError, activity.ActTowerAdjustmentState);
                Assert.Contains("500", activity.DeviceMessage);
                Assert.Equal(0, program.JalraRio.getMotorAdjustment(TowerAMotor));
                await activity.Proceed();
                Assert.Equal(ExecutorResult.Failed, activity.Result);
            }
        }

        [Fact]
        public async Task Adjustment_BeakerHeightRefusedByTheInstrument_DoesNotStart()
        {
            using (var program = new Program())
            {
                var activity = await StartAdjustmentAsync(program, 50);
                program.Instrument.Reject((uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdSetBeakerHeight, EModernTimes_CmdResult.eModernTimes_CmdRejectionParameterRange);

                await activity.Proceed();

                Assert.Equal(TowerAdjustmentState.StartZAdjustmentFailedState, activity.ActTowerAdjustmentState);
                Assert.NotEmpty(activity.ErrorList);
            }
        }

        [Fact]
        public async Task Adjustment_WithoutRack_AsksToMountItFirst()
        {
            using (var program = new Program())
            {
                var activity = await StartAdjustmentAsync(program, 50, rackMounted: false);

                await activity.Proceed();

                Assert.Equal(TowerAdjustmentState.MountRackState, activity.ActTowerAdjustmentState);
                await activity.Proceed();
                Assert.Equal(TowerAdjustmentState.ReadyState, activity.ActTowerAdjustmentState);
            }
        }
    }

    public class RinsingStationAdjustmentTests
    {
        private const uint RinsingStationAdjustment = 204;

        /// <summary>
        /// On a PX (its function board in the options) the arm is stepped out twice from its default
        /// rinsing position; saving stores the arm's offset and finishes the adjustment.
        /// </summary>
        [Fact]
        public async Task Adjustment_SavesTheArmsOffsetFromItsDefaultPosition()
        {
            using (var program = new Program())
            {
                program.Instrument.Store("Options", new uint[0], 0x80, 0, 0, 0, 0, 0, 0, 0);
                await program.ConnectAsync();
                var activity = await program.StartAsync<RinsingStationAdjustmentActivity>();

                await activity.Proceed();
                Assert.Equal(RinsingStationAdjustmentState.DoAdjustStepState, activity.ActRinsingStationAdjustmentState);
                await activity.RinsingStationAdjustmentStepOut();
                await activity.RinsingStationAdjustmentStepOut();
                await activity.Proceed();

                Assert.Equal(RinsingStationAdjustmentState.ReadyToFinishState, activity.ActRinsingStationAdjustmentState);
                Assert.Equal(ChecklistActivityState.Finished, activity.State);
                Assert.Empty(activity.ErrorList);
                Assert.Equal(12, program.JalraRio.getMotorAdjustment(RinsingStationAdjustment));
            }
        }
    }

    public class GasFlowAdjustmentTests
    {
        /// <summary>
        /// The internal sensor reads 50.0 and then 200.0 ml/min at the two set points while the
        /// technician measures 52 and 204: the line through both pairs is saved as slope and offset
        /// (in thousandths).
        /// </summary>
        [Fact]
        public async Task Adjustment_SavesTheLineThroughBothMeasuredPoints()
        {
            using (var program = new Program())
            {
                // A KF air pump on channel 61 sets the flow; its sensor reads the first set point.
                program.Instrument.Store("ChannelPresent", new uint[] { 61 }, 1);
                program.Instrument.Store("ChannelOneWireType", new uint[] { 61 }, (uint)EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_AirPump);
                program.Instrument.Store("GasFlow", new uint[0], 500);
                await program.ConnectAsync();
                var activity = await program.StartAsync<GasFlowAdjustmentActivity>();

                await activity.Proceed();
                Assert.Equal(GasFlowAdjustmentState.GasFlowAdjustmentStabilisationState, activity.ActGasFlowAdjustmentState);
                activity.TargetFlowRate = 52;
                await activity.Proceed();
                program.Instrument.Store("GasFlow", new uint[0], 2000);
                Assert.Equal(GasFlowAdjustmentState.GasFlowAdjustmentStabilisationTwoState, activity.ActGasFlowAdjustmentState);
                activity.TargetFlowRate = 204;
                await activity.Proceed();

                Assert.Equal(GasFlowAdjustmentState.GasFlowAdjustmentSavedState, activity.ActGasFlowAdjustmentState);
                Assert.Empty(activity.ErrorList);
                Assert.Equal(1013, program.JalraRio.getMotorAdjustment(201));
                Assert.Equal(1333, program.JalraRio.getMotorAdjustment(202));
            }
        }
    }

    public class RotationPositionAdjustmentTests
    {
        /// <summary>
        /// The rotation position belongs to a KF tower: on this Pro without function boards the
        /// instrument library refuses the start, the adjustment fails and saves nothing.
        /// </summary>
        [Fact]
        public async Task Adjustment_OnAnInstrumentWithoutKfBoard_FailsToStart()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<RotationPositionAdjustmentActivity>();

                await activity.Proceed();

                Assert.Equal(RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState, activity.ActRotationPositionAdjustmentState);
                Assert.Equal(ExecutorResult.Fail, activity.Result);
                Assert.Single(activity.ErrorList);
                Assert.Equal(0, program.JalraRio.getMotorAdjustment(200));
            }
        }
    }

    public class ArmRackAdjustmentTests
    {
        private const uint RackMotor = 0;

        /// <summary>
        /// A Pro with a rack drive and a 34-beaker rack: saving stores the rack's offset from its
        /// nominal first beaker position and moves on to the position checks.
        /// </summary>
        [Fact]
        public async Task Adjustment_SavesTheRacksOffsetFromItsFirstBeaker()
        {
            using (var program = new Program())
            {
                // The rack drive's motor driver and I/O expander answer the diagnostics.
                program.Instrument.Store("SensorValueTest", new uint[] { 28 }, 1);
                program.Instrument.Store("SensorValueTest", new uint[] { 33 }, 1);
                program.Instrument.Store("RackPresent", new uint[0], 1);
                program.Instrument.Store("RackType", new uint[0], (uint)EModernTimes_RackType.eModernTimes_Rack_3_34_100mL, 0, 0);
                await program.ConnectAsync();
                var activity = await program.StartAsync<ArmRackAdjustmentActivity>();

                // The technician has turned the rack until the arm meets the first beaker, 10 steps
                // past the rack's nominal first beaker position.
                program.Instrument.Store("AbsPosition", new[] { RackMotor }, (uint)(RackParameters.getStepsAtBeakerOne(EModernTimes_RackType.eModernTimes_Rack_3_34_100mL, false, false, false) + 10));
                await activity.Proceed();
                Assert.Equal(ArmRackAdjustmentState.DoAdjustStepState, activity.ActArmRackAdjustmentState);
                await activity.Proceed();

                Assert.Equal(ArmRackAdjustmentState.TestAdjustmentState, activity.ActArmRackAdjustmentState);
                Assert.Empty(activity.ErrorList);
                Assert.Equal(10, program.JalraRio.getMotorAdjustment(RackMotor));
            }
        }
    }
}
