/*
 * Shows the function check activity with one fixed instruction text.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DropLet.Checklist
{
    public class FunctionCheckActivityViewModel : ChecklistActivityViewModel
    {
        public FunctionCheckActivityViewModel(FunctionCheckActivity activity)
            : base(activity)
        {
        }

        /// <summary>
        /// No state is checked, so the same instruction is shown in every activity state.
        /// </summary>
        public override Instruction Instruction => new Instruction(Text.FunctionalCheckInstruction);
    }
}
