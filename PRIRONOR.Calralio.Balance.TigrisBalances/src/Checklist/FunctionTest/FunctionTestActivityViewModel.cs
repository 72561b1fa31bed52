/*
 * View model for the function test checklist step. It hands the activity to the checklist base
 * class, keeps a media manager for derived classes and supplies a fixed instruction.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Checklist.FunctionTest
{
    public class FunctionTestActivityViewModel : ChecklistActivityViewModel
    {
        public FunctionTestActivityViewModel(FunctionTestActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            MediaManager = mediaManager;
        }

        protected IMediaManager MediaManager { get; }

        /// <summary>
        /// A new Instruction object is built on each read of this property.
        /// </summary>
        public override Instruction Instruction => new Instruction(Text.FunctionalCheckInstruction);
    }
}
