/*
 * View model for the final steps. The instruction depends on the activity state. A command opens
 * the service manual through the media manager by a fixed document key, and a flag reports whether
 * that document is available.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.Checklist.FinalSteps
{
    /// <summary>
    /// View model of the final steps, with the balance's service manual at hand.
    /// </summary>
    public class FinalStepsActivityViewModel : ChecklistActivityViewModel
    {
        private readonly FinalStepsActivity _activity;
        private readonly IMediaManager _mediaManager;

        public FinalStepsActivityViewModel(FinalStepsActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            // Uses the same key as HasOpenServiceManual, so the flag and the command refer to the
            // same document. Unlike TestBaseActivityViewModel, a subclass cannot change this key.
            OpenServiceManualCommand = new DelegateCommand(() => _mediaManager.OpenDocument("ServiceManualDocumentNumber"));
        }

        public override Instruction Instruction => _activity.State == ChecklistActivityState.AwaitingStart
            ? new Instruction(Text.FinalStepsStartInstruction)
            : new Instruction(Text.FinalStepsInstruction);

        public DelegateCommand OpenServiceManualCommand { get; }

        /// <summary>
        /// The media manager is asked again on every read; the result is not cached.
        /// </summary>
        public bool HasOpenServiceManual => _mediaManager.IsDocumentAvailable("ServiceManualDocumentNumber");
    }
}
