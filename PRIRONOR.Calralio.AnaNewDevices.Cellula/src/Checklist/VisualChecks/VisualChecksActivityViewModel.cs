/*
 * Connects a VisualChecksActivity to the view. It chooses an instruction from the activity's state
 * and opens or probes a document through the media manager under one fixed key. The instruction
 * and key used are the cleaning ones: CellulaText.CleaningInstruction and
 * "CleaningSopDocumentNumber".
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.VisualChecks
{
    public class VisualChecksActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// Held as the concrete type so the Instruction getter can switch on its State.
        /// </summary>
        private readonly VisualChecksActivity _activity;
        private readonly IMediaManager _mediaManager;

        /// <summary>
        /// Link command
        /// </summary>
        public DelegateCommand LinkCommand { get; }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="activity">activity associated with the viewmodel</param>
        /// <param name="mediaManager">media manager</param>
        public VisualChecksActivityViewModel(VisualChecksActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            // Built without a can-execute check; HasLink separately tells whether the document is
            // available.
            LinkCommand = new DelegateCommand(Link);
        }

        /// <summary>
        /// Gets activity instruction
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                // ExecutionRequired, ExecutionOk and CancelRequested all return identical texts.
                switch (_activity.State)
                {
                    case ChecklistActivityState.ExecutionRequired:
                        return new Instruction(
                            CellulaText.CleaningInstruction,
                            Text.ClickFinishInstruction);
                    case ChecklistActivityState.ExecutionOk:
                    case ChecklistActivityState.CancelRequested:
                        return new Instruction(
                            CellulaText.CleaningInstruction,
                            Text.ClickFinishInstruction);
                }

                // Reached for any state without a case, so the getter throws instead of returning
                // a default instruction.
                throw new System.ArgumentOutOfRangeException();
            }
        }

        private void Link()
        {
            _mediaManager.OpenDocument(
                "CleaningSopDocumentNumber");
        }

        /// <summary>
        /// Evaluated on each read with the same key that Link opens.
        /// </summary>
        public bool HasLink => _mediaManager.IsDocumentAvailable(
            "CleaningSopDocumentNumber");
    }
}
