/*
 * Binds the function-check activity to the shared checklist view model and supplies the
 * instruction text for the function check.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Checklist.FunctionTest
{
    public class FunctionTestActivityViewModel : ChecklistActivityViewModel
    {
        public FunctionTestActivityViewModel(FunctionTestActivity activity)
            : base(activity)
        {
        }

        /// <summary>
        /// A new Instruction is built on every read.
        /// </summary>
        public override Instruction Instruction => new Instruction(Text.FunctionalCheckInstruction);
    }
}
