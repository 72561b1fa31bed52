using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.Balance.Checklist.FinalSteps
{
    /// <summary>
    /// The steps before the balance is handed back, each done or not applicable; the same items on every read, so
    /// that the final steps see the options the user checked.
    /// </summary>
    public class FinalStepsList : IFinalStepsList
    {
        public IEnumerable<IChecklistItem> Checklist { get; } = new IChecklistItem[]
        {
            new ChecklistItem("A)", "EnsureBalanceIsInCustomerMode", "Balance:EnsureBalanceIsInCustomerMode", CreateOptions(), true),
            new ChecklistItem("B)", "ConfirmInstrumentIsCleanAndReadyForUse", "Balance:ConfirmInstrumentIsCleanAndReadyForUse", CreateOptions(), true),
            new ChecklistItem("C)", "DiscussOperationOfInstrument", "Balance:DiscussOperationOfInstrument", CreateOptions(), true),
            new ChecklistItem("D)", "InformSupervisorAboutDeviations", "Balance:InformSupervisorAboutDeviations", CreateOptions(), true)
        };

        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = "Balance:ChecklistResultDone", RelatedResult = ExecutorResult.Success },
                new ChecklistItemOption { Name = "Balance:NA", RelatedResult = ExecutorResult.NotApplicable }
            };
        }
    }
}
