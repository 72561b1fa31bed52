/*
 * Specializes the shared door test checklist step for this balance family without adding behavior;
 * all dependencies go straight to the base constructor.
 */
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.DoorTest
{
    public class DoorTestActivity : PRIRONOR.Calralio.Balance.Checklist.DoorTest.DoorTestActivity
    {
        public DoorTestActivity(IDraftShieldDoors doors, IRecordService recordService, ICore core, IModularBalance modularBalance) :
            base (doors, recordService, core, modularBalance)
        {
        }
    }
}
