using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.DropLet.Checklist
{
    /// <summary>
    /// Cleaning of the droplet balance: the parts of the balance to be cleaned, each checked off by the technician.
    /// </summary>
    public class CleaningActivity : Calralio.Balance.Checklist.Cleaning.CleaningActivity
    {
        public CleaningActivity(IRecordService recordService)
            : base(recordService)
        {
        }

        protected override IEnumerable<ChecklistItem> CreateChecklist()
        {
            yield return new ChecklistItem("A)", "VesselAndVesselLid", "DropLet:VesselAndVesselLid", CreateOptions());
            yield return new ChecklistItem("B)", "VesselSupport", "DropLet:VesselSupport", CreateOptions());
            yield return new ChecklistItem("C)", "CheckWeighingPan", "DropLet:CheckWeighingPan", CreateOptions());
            yield return new ChecklistItem("D)", "AcDcAdapter", "DropLet:AcDcAdapter", CreateOptions());
        }
    }
}
