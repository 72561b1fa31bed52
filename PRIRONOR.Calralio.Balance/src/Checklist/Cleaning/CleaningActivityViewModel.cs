/*
 * Chooses the instruction by the activity's state: the start text while AwaitingStart, and the
 * working instruction in every other state. A new Instruction is built on each read.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Checklist.Cleaning
{
    public class CleaningActivityViewModel : ChecklistActivityViewModel
    {
        private readonly CleaningActivity _activity;

        public CleaningActivityViewModel(CleaningActivity activity) : base(activity)
        {
            _activity = activity;
        }

        public override Instruction Instruction => _activity.State == ChecklistActivityState.AwaitingStart
            ? new Instruction(Text.CleaningStartInstruction)
            : new Instruction(Text.CleaningInstruction);
    }
}
