/*
 * View model base for adjustment activities, exposing the instruction, the proceed button label
 * and the upcoming chapters read from the activity. Instruction is rebuilt from InstructionText on
 * each read, so a subclass that overrides only InstructionText changes the text shown; by default
 * the operator is asked to work step by step.
 */
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System.Collections.ObjectModel;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment
{
    public abstract class AdjustmentWorkflowBaseActivityViewModel : WorkflowBaseActivityViewModel
    {
        private readonly AdjustmentWorkflowBaseActivity _activity;

        public virtual string InstructionText => WorkflowBaseText.PerformTasksStepByStep;

        public virtual Instruction Instruction => new Instruction(InstructionText);

        public string ProceedLabel => Text.Finish;

        public ObservableCollection<string> UpcomingChapters => _activity.UpcomingChapters;

        public AdjustmentWorkflowBaseActivityViewModel(AdjustmentWorkflowBaseActivity activity)
          : base(activity)
        {
            _activity = activity;
        }
    }
}
