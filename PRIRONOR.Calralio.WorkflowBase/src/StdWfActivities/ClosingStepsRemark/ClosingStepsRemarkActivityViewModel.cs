/*
 * Exposes ClosingStepsRemarkActivity to the view: the instruction, the titles and the media
 * document number all pass through to the activity on each read. The link command opens the
 * configured document through the media manager, and HasLink asks whether it is available; neither
 * is cached, so a configuration change shows up on the next read.
 */
using System;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.ClosingStepsRemark
{
    public class ClosingStepsRemarkActivityViewModel : ChecklistActivityViewModel
    {
        private readonly ClosingStepsRemarkActivity _activity;
        private readonly IMediaManager _mediaManager;

        public ClosingStepsRemarkActivityViewModel(ClosingStepsRemarkActivity activity, IMediaManager mediaManager) : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;

            LinkCommand = new DelegateCommand(Link);
        }

        public override Instruction Instruction => _activity.Instruction();

        public String InstructionsTitle => _activity.InstructionsTitle;
        public String MediaInstructionTitle => _activity.MediaInstructionTitle;

        public DelegateCommand LinkCommand { get; }

        private void Link()
        {
            _mediaManager.OpenDocument(_activity.MediaDocumentNumber);
        }

        public bool HasLink => _mediaManager.IsDocumentAvailable(_activity.MediaDocumentNumber);
    }
}
