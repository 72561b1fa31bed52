using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Checklist.Cleaning
{
    /// <summary>
    /// Cleaning of a balance with a weighing chamber and built-in weight: the chamber and the
    /// internal weight are cleaned as well.
    /// </summary>
    public class CleaningWithWeightChamberActivity : CleaningActivity
    {
        public CleaningWithWeightChamberActivity(IRecordService recordService)
            : base(recordService)
        {
        }

        protected override IEnumerable<ChecklistItem> CreateChecklist()
        {
            foreach (var item in base.CreateChecklist())
            {
                yield return item;
            }

            yield return new ChecklistItem("E)", "CleanInsideBalance", "Balance:CleanInsideBalance", CreateOptions());
            yield return new ChecklistItem("F)", "CleanInternalWeight", "Balance:CleanInternalWeight", CreateOptions());
        }
    }
}
