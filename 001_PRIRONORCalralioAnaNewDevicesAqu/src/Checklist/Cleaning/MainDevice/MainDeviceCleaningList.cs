using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.MainDevice
{
    /// <summary>
    /// Cleaning items offer only two answers.
    /// </summary>
    public class MainDeviceCleaningList : IMainDeviceCleaningList
    {
        /// <summary>
        /// Cleaning has no fail state: "Done" maps to Passed, and "NA" maps to NotTested.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = "Balance:ChecklistResultDone", RelatedResult = ExecutorResult.Passed },
                new ChecklistItemOption { Name = "Balance:NA", RelatedResult = ExecutorResult.NotTested }
            };
        }
    }
}
