namespace PRIRONOR.Calralio.Balance.OemBalances.Checklist
{
    using PRIRONOR.Calralio.Activity.Checklist;
    using PRIRONOR.Calralio.Balance.Checklist.Inspection;

    /// <summary>
    /// Every checklist item can be marked done (success) or not applicable.
    /// </summary>
    public class InspectionList : IInspectionList, IUniqueExtension
    {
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
