using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Checklist.Inspection
{
    /// <summary>
    /// What the inspection of the cleaning and inspection workflow checks on these balances: housing, display, weighing
    /// pan, draft shield, cables and power adapter, levelling. Each item is passed, failed or not applicable.
    /// </summary>
    public class InspectionList : IInspectionList, IUniqueExtension
    {
        private static readonly string[] Items =
        {
            "CheckHousing", "CheckDisplay", "CheckWeighingPan", "CheckDraftShield", "CheckCableConnections", "CheckACPowerAdapter", "CheckLeveling"
        };

        public IEnumerable<IChecklistItem> Checklist
        {
            get
            {
                var items = new List<IChecklistItem>();
                for (int i = 0; i < Items.Length; i++)
                {
                    items.Add(new ChecklistItem((i + 1).ToString(), Items[i], "Balance:" + Items[i], CreateOptions(), true));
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
