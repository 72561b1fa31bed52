/*
 * Presents the closing-steps activity: the instruction text follows the activity's state, and a
 * link command opens the service manual through the media manager. The manual is looked up under
 * the fixed key ServiceManualDocumentNumber, and HasLink asks the media manager on every read
 * whether that document is available.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.ClosingSteps;
using Prism.Commands;
using System;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.ClosingSteps
{
    public class ClosingStepsActivityViewModel : ChecklistActivityViewModel
    {
        private readonly ClosingStepsActivity _activity;
        private readonly IMediaManager _mediaManager;

        public ClosingStepsActivityViewModel(ClosingStepsActivity activity, IMediaManager mediaManager) : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            LinkCommand = new DelegateCommand(Link);
        }

        public override Instruction Instruction
        {
            get
            {
                // Finished, DisplayContent and RequiredInputComplete all give the same instruction
                // pair, built anew on each read; any other state throws
                // ArgumentOutOfRangeException.
                switch (_activity.State)
                {
                    case ChecklistActivityState.Finished:
                    case ChecklistActivityState.DisplayContent:
                    case ChecklistActivityState.RequiredInputComplete:
                        return new Instruction(
                            WorkflowBaseText.ClosingStepsInstruction,
                            WorkflowBaseText.ClickFinishInstruction);

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public DelegateCommand LinkCommand { get; }

        private void Link()
        {
            _mediaManager.OpenDocument("ServiceManualDocumentNumber");
        }
        public bool HasLink => _mediaManager.IsDocumentAvailable("ServiceManualDocumentNumber");
    }
}
