using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Checklist.Inspection
{
    /// <summary>
    /// What the inspection of the cleaning and inspection workflow checks on the Tigris balances: housing, display,
    /// weighing pan, draft shield, built-in weight, cables, levelling. Each item is passed, failed or not applicable;
    /// new items and options on every read.
    /// </summary>
    public class InspectionList : IInspectionList, IUniqueExtension
    {
        private static readonly string[] Items =
        {
            "CheckHousing", "CheckDisplay", "CheckWeighingPan", "CheckDraftShield", "CheckInternalWeight", "CheckCableConnections", "CheckLeveling"
        };

        public IEnumerable<IChecklistItem> Checklist
        {
            get
            {
                var items = new List<IChecklistItem>();
                for (int i = 0; i < Items.Length; i++)
                {
                    items.Add(new ChecklistItem((char)('A' + i) + ")", Items[i], "Balance:" + Items[i], CreateOptions()));
                }

                return items;
            }
        }

        public IChecklistItemOption[] CreateOptions() => new IChecklistItemOption[]
        {
            new ChecklistItemOption { Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Passed },
            new ChecklistItemOption { Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Failed },
            new ChecklistItemOption { Name = "Balance:NA", RelatedResult = ExecutorResult.NotApplicable }
        };
    }
}
