/*
 * Runs the dDrive spindle compensation adjustment against the instrument of the Program fixture.
 * The instrument property is seeded with 12 before connecting, and the activity is expected to
 * show that value. The test then checks that 2500 is flagged as an error and -150 is not, executes
 * the activity and waits until -150 has reached the instrument property.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Tests
{
    public class AdjustmentTests
    {
        [Fact]
        public async Task SpindleCompensation_AWholeNumberWithinTheLimitsIsWrittenToTheDrive()
        {
            using (var program = new Program())
            {
                program.Instrument.Properties["Device.DDrive1.SpindleCompensationAdjustment"] = new Evteto.MProperty { ValueDouble = 12 };
                await program.ConnectAsync();
                var activity = await program.StartAsync<Adjustment.DDrive.SpindleCompensation.SpindleCompensationAdjustment2Activity>();

                Assert.Equal("12", activity.SingleStringProperty.CurrentValue);
                // 2500 is expected to lie outside the accepted limits, while -150, a negative
                // number, lies inside them.
                activity.SingleStringProperty.NewValue = "2500";
                Assert.True(activity.SingleStringProperty.HasErrors);
                activity.SingleStringProperty.NewValue = "-150";
                Assert.False(activity.SingleStringProperty.HasErrors);
                // Execute is not awaited, so the test polls the activity's state for up to ten
                // seconds and puts the last state into the failure message.
                activity.Execute();

                Assert.True(SpinWait.SpinUntil(() => activity.State == ModifyDataState.Finished, 10000), activity.State.ToString());
                Assert.Equal(-150, program.Instrument.Properties["Device.DDrive1.SpindleCompensationAdjustment"].ValueDouble);
            }
        }
    }
}
