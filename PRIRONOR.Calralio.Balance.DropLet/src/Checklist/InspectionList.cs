/*
 * Supplies the droplet inspection steps as five checklist items, each with a pass and a fail
 * option. Checklist builds a new array of items on every read, so results marked on the items from
 * one read do not carry over to the next read.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;

namespace PRIRONOR.Calralio.Balance.DropLet.Checklist
{
    /// <summary>
    /// The inspection steps of the droplet balance; new items and options on every read.
    /// </summary>
    public class InspectionList : IInspectionList, IUniqueExtension
    {
        public IEnumerable<IChecklistItem> Checklist => new[]
        {
            new ChecklistItem("A)", "CheckHousing", "DropLet:CheckHousing", CreateOptions()),
            new ChecklistItem("B)", "CheckDraftCover", "DropLet:CheckDraftCover", CreateOptions()),
            new ChecklistItem("C)", "CheckAccessories", "DropLet:CheckAccessories", CreateOptions()),
            new ChecklistItem("D)", "CheckPowerCable", "DropLet:CheckPowerCable", CreateOptions()),
            new ChecklistItem("E)", "CheckAllItemsAreInPlace", "DropLet:CheckAllItemsAreInPlace", CreateOptions())
        };

        /// <summary>
        /// Builds new options on each call, so no two items or reads share an option instance.
        /// </summary>
        public IChecklistItemOption[] CreateOptions() => new IChecklistItemOption[]
        {
            new ChecklistItemOption { Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Pass },
            new ChecklistItemOption { Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Fail }
        };
    }
}
