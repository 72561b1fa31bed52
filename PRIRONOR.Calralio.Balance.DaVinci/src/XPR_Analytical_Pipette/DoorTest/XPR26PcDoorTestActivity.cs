/*
 * Narrows the shared door test to one door: OnReset replaces the checklist with a single item, and
 * OpenAll opens only the right draft shield door, keeping the task in CurrentTask.
 */
using System.Threading;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Checklist.DoorTest;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.XPR_Analytical_Pipette.DoorTest
{
    public class XPR26PcDoorTestActivity : DoorTestActivity
    {
        private readonly IDraftShieldDoors _doors;

        public XPR26PcDoorTestActivity(IDraftShieldDoors doors, IRecordService recordService, ICore core,
            IModularBalance modularBalance) : base(doors, recordService, core, modularBalance)
        {
            _doors = doors;
        }

        protected override void OnReset()
        {
            // A new array on each reset drops earlier answers and leaves exactly one item.
            _items = new[]
            {
                new ChecklistItem("A)", "MotorizedMovementTest2", "Balance:MotorizedMovementTest",
                    DoorTestActivity.CreateOptions(), true),
            };
        }

        public override System.Threading.Tasks.Task OpenAll()
        {
            // Passes the activity's cancellation token to the door call.
            CurrentTask = _doors.Open(DraftShieldDoor.Right, CancellationTokenSource.Token);
            return CurrentTask;
        }
    }
}
