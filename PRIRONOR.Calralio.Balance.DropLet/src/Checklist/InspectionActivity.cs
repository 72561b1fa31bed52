using PRIRONOR.Calralio.Balance.Checklist.Inspection;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.DropLet.Checklist
{
    /// <summary>
    /// Inspection of the droplet balance: the steps of its inspection list.
    /// </summary>
    public class InspectionActivity : Calralio.Balance.Checklist.Inspection.InspectionActivity
    {
        public InspectionActivity(IRecordService recordService, IInspectionList stepsList)
            : base(recordService, stepsList)
        {
        }
    }
}
