/*
 * Runs the door test of the XPE26PC pipette balance. Opening the doors moves only the first door,
 * the checklist has one item, and marking it Fail makes the result Failed and writes one record.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.TigrisBalances.XPE_Analytical_Pipette.DoorTest;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class DoorTestTests
    {
        [Fact]
        public async Task PipetteDoorTest_ChecksTheMotorizedMovementOnlyAndRecordsIt()
        {
            using (var program = new Program("XPE26PC"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<XPE26PcDoorTestActivity>();
                await activity.StartAsync();

                await activity.OpenAll();

                // Of the three doors only the first is open after OpenAll.
                Assert.Equal(new[] { true, false, false }, program.Instrument.DoorsOpen);
                var item = Assert.Single(activity.Checklist);
                // First() picks the first option related to Fail.
                item.Options.First(option => option.RelatedResult == ExecutorResult.Fail).IsChecked = true;
                Assert.Equal(ChecklistActivityState.ReadyToFinish, activity.State);
                await activity.Finish();
                Assert.Equal(ExecutorResult.Failed, activity.Result);
                Assert.Equal(typeof(XPE26PcDoorTestActivity).FullName, program.Records.Types.Single());
            }
        }
    }
}
