/*
 * Door test that narrows the inherited checklist to one item, the motorized movement check
 * labelled "A)".
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Checklist.DoorTest;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XPE_Analytical_Pipette.DoorTest
{
    public class XPE26PcDoorTestActivity : DoorTestActivity
    {
        public XPE26PcDoorTestActivity(IDraftShieldDoors doors, IRecordService recordService, ICore core, IModularBalance modularBalance) : base(doors, recordService, core, modularBalance)
        {
        }

        protected override void OnReset()
        {
            // Replaces the inherited item list on each reset, with fresh options from
            // CreateOptions.
            _items = new[]
            {
                new ChecklistItem("A)", "MotorizedMovementTest2", "Balance:MotorizedMovementTest", CreateOptions(), true)
            };
        }
    }
}
