/*
 * View model for cleaning and inspection that shows a cleaning-and-inspection instruction while
 * the checklist is in the Initialized state and uses the base instruction in every other state.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.Checklist
{
    using PRIRONOR.Calralio.Balance.Checklist.Inspection;
    using PRIRONOR.Calralio.Style;
    using PRIRONOR.Calralio.Style.Controls;

    public class CleaningAndInspectionActivityViewModel : InspectionActivityViewModel
    {
        public CleaningAndInspectionActivityViewModel(InspectionActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
        }

        public override Instruction Instruction
        {
            get
            {
                switch (this.ActivityState)
                {
                    case PRIRONOR.Calralio.Activity.Checklist.ChecklistActivityState.Initialized:
                        return new Instruction(Properties.Text.CleaningAndInspectionInstruction);
                    default:
                        return base.Instruction;
                }
            }
        }
    }
}
