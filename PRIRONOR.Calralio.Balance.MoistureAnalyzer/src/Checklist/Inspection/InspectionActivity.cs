/*
 * Specializes the balance inspection activity for the moisture analyzer by splitting one checklist
 * into a visual part (the first 11 items) and an internal part (every later item), and writes both
 * parts into the result, each under its own title.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Checklist.Inspection
{
    public class InspectionActivity : PRIRONOR.Calralio.Balance.Checklist.Inspection.InspectionActivity
    {
        public InspectionActivity(IRecordService recordService, IInspectionList stepsList) : base(recordService, stepsList)
        {
        }

        /// <summary>
        /// The first 11 items of the base Checklist; a 15-item list gives 11 here and 4 in
        /// InternalInspectionChecklist.
        /// </summary>
        public IEnumerable<IChecklistItem> VisualInspectionChecklist => Checklist.Take(11);

        public IEnumerable<IChecklistItem> InternalInspectionChecklist => Checklist.Skip(11);

        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            formattedResult.AppendTitle(new Title { Key = "MoistureAnalyzer:VisualInspectionTable" });

            foreach (var item in VisualInspectionChecklist)
            {
                // Items without options are left out of the table; an item with options must have
                // one checked by now, since First throws when none is.
                if (item.Options.Any())
                {
                    formattedResult.AppendParameter(new ChecklistParameter
                    {
                        Key = item.TextKey,
                        Value = item.Options.First(option => option.IsChecked).NameKey
                    });
                }
            }

            formattedResult.AppendTitle(new Title { Key = "MoistureAnalyzer:InternalInspectionTable" });

            foreach (var item in InternalInspectionChecklist)
            {
                if (item.Options.Any())
                {
                    formattedResult.AppendParameter(new ChecklistParameter
                    {
                        Key = item.TextKey,
                        Value = item.Options.First(option => option.IsChecked).NameKey
                    });
                }
            }
        }
    }
}
