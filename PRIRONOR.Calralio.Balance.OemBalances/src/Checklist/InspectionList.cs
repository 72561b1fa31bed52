/*
 * Builds the inspection checklist as eight lettered items, A) to H), each given a label, two
 * string keys and an option list from CreateOptions. Each option ties a name key to the
 * ExecutorResult it stands for.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.Checklist
{
    using PRIRONOR.Calralio.Activity.Checklist;
    using PRIRONOR.Calralio.Balance.Checklist.Inspection;

    /// <summary>
    /// Every checklist item can be marked done (success) or not applicable.
    /// </summary>
    public class InspectionList : IInspectionList, IUniqueExtension
    {
        /// <summary>
        /// The parts to remove, clean and check, in that order; fresh items on every read.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IChecklistItem> Checklist => new IChecklistItem[]
        {
            new ChecklistItem("A)", "RemovePartsJalrato", "Balance:RemovePartsJalrato", CreateOptions()),
            new ChecklistItem("B)", "CleanPartsJalrato", "Balance:CleanPartsJalrato", CreateOptions()),
            new ChecklistItem("C)", "CleanBalanceHousingJalrato", "Balance:CleanBalanceHousingJalrato", CreateOptions()),
            new ChecklistItem("D)", "CheckPanSupportJalrato", "Balance:CheckPanSupportJalrato", CreateOptions()),
            new ChecklistItem("E)", "CheckWeighingPanJalrato", "Balance:CheckWeighingPanJalrato", CreateOptions()),
            new ChecklistItem("F)", "CheckHousingJalrato", "Balance:CheckHousingJalrato", CreateOptions()),
            new ChecklistItem("G)", "CheckDraftShieldOem", "Balance:CheckDraftShieldOem", CreateOptions()),
            new ChecklistItem("H)", "CheckACPowerAdapterOem", "Balance:CheckACPowerAdapterOem", CreateOptions())
        };

        /// <summary>
        /// Returns a new array of new option objects on each call, so no two items share options
        /// and changing one item's options leaves the others as they are. The done option comes
        /// first and NA second, in the array's order.
        /// </summary>
        public IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
                       {
                           new ChecklistItemOption { Name = "Balance:ChecklistResultDone", RelatedResult = ExecutorResult.Success },
                           new ChecklistItemOption { Name = "Balance:NA", RelatedResult = ExecutorResult.NotApplicable }
                       };
        }
    }
}
