/*
 * Chooses the inspection instruction by the activity state: the start text while AwaitingStart,
 * the working text otherwise. The activity and its state are also exposed to subclasses.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Checklist.Inspection
{
    public class InspectionActivityViewModel : ChecklistActivityViewModel
    {
        private readonly InspectionActivity _activity;

        public InspectionActivityViewModel(InspectionActivity activity) : base(activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// The state of the inspection, for the instructions of the families' view models.
        /// </summary>
        protected InspectionActivity Activity => _activity;

        /// <summary>
        /// Read from the activity on each access, so it always matches the current state.
        /// </summary>
        protected ChecklistActivityState ActivityState => _activity.State;

        public override Instruction Instruction => _activity.State == ChecklistActivityState.AwaitingStart
            ? new Instruction(Text.InspectionStartInstruction)
            : new Instruction(Text.InspectionInstruction);
    }
}
