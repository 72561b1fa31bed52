/*
 * Connects a CleaningActivity to the view. It picks an instruction from the activity's current
 * state, and it uses the media manager with one fixed document key, both to open the document and
 * to report whether it can be opened.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.Cleaning
{
    public class CleaningActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// Kept as the concrete activity type because Instruction reads its State on every get.
        /// </summary>
        private readonly CleaningActivity _activity;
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
        public CleaningActivityViewModel(CleaningActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            // The command is built without a can-execute check; HasLink is the separate place that
            // asks whether the document exists.
            LinkCommand = new DelegateCommand(Link);
        }

        /// <summary>
        /// Gets activity instruction
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                // ExecutionRequired, ExecutionOk and CancelRequested all produce the same pair of
                // cleaning and finish texts.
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

                // Any other state skips the switch and throws, so a state added later makes this
                // getter fail until it gets its own case.
                throw new System.ArgumentOutOfRangeException();
            }
        }

        private void Link()
        {
            _mediaManager.OpenDocument(
                "CleaningSopDocumentNumber");
        }

        /// <summary>
        /// Queried on every read with the same key that Link opens, so the result follows the media
        /// manager's current availability.
        /// </summary>
        public bool HasLink => _mediaManager.IsDocumentAvailable(
            "CleaningSopDocumentNumber");
    }
}
