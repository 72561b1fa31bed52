using System.Linq;
using System.Threading.Tasks;
using jalraRio;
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
}
