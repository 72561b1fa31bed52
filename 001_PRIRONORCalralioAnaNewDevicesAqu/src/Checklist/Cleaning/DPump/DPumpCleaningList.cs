using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using Balance = PRIRONOR.Calralio.Properties.Balance;
using Text = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DPump
{
    /// <summary>
    /// D_PUMP cleaning checklist; every item offers only Done or Not applicable.
    /// </summary>
    public class DPumpCleaningList : IDPumpCleaningList, IMultipleBaseChecklist, IUniqueExtension
    {
        /// <summary>
        /// A new array per call, so the lists never share option objects.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption
                {
                    // The names are resource keys of the form Balance:Key, not display text.
                    Name = "Balance:ChecklistResultDone",
                    RelatedResult = ExecutorResult.DONE
                },
                new ChecklistItemOption
                {
                    Name = "Balance:NA",
                    RelatedResult = ExecutorResult.NOT_APPLICABLE
                }
            };
        }
    }
}
