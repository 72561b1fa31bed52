/*
 * Supplies the inspection checklist as seven items lettered A) to G), each with a key, a resource
 * name prefixed Balance: and a three-choice option set. The checklist property and CreateOptions
 * work together: each item calls CreateOptions once, so no two items share an option array.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;

namespace PRIRONOR.Calralio.Balance.DaVinci.Checklist.Inspection
{
    /// <summary>
    /// The inspection steps of the laboratory balances (terminal, weighing chamber with its draft shield doors, built-in
    /// weight); new items and options on every read.
    /// </summary>
    public class InspectionList : IInspectionList, IUniqueExtension
    {
        /// <summary>
        /// The letters are literal strings, so inserting an item means relabelling every item after
        /// it.
        /// </summary>
        public IEnumerable<IChecklistItem> Checklist => new[]
        {
            new ChecklistItem("A)", "CheckHousing", "Balance:CheckHousing", CreateOptions()),
            new ChecklistItem("B)", "CheckDisplay", "Balance:CheckDisplay", CreateOptions()),
            new ChecklistItem("C)", "CheckWeighingPan", "Balance:CheckWeighingPan", CreateOptions()),
            new ChecklistItem("D)", "CheckDraftShieldDoors", "Balance:CheckDraftShieldDoors", CreateOptions()),
            new ChecklistItem("E)", "CheckInternalWeight", "Balance:CheckInternalWeight", CreateOptions()),
            new ChecklistItem("F)", "CheckConnectorsAndDataCables", "Balance:CheckConnectorsAndDataCables", CreateOptions()),
            new ChecklistItem("G)", "CheckLeveling", "Balance:CheckLeveling", CreateOptions())
        };

        /// <summary>
        /// Each option pairs a display resource with the result it records: pass gives Passed, fail
        /// gives Failed, and Balance:NA gives NotApplicable.
        /// </summary>
        public IChecklistItemOption[] CreateOptions() => new IChecklistItemOption[]
        {
            new ChecklistItemOption { Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Passed },
            new ChecklistItemOption { Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Failed },
            new ChecklistItemOption { Name = "Balance:NA", RelatedResult = ExecutorResult.NotApplicable }
        };
    }
}
