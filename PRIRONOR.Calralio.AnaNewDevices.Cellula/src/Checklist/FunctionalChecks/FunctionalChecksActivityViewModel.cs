/*
 * Connects a FunctionalChecksActivity to the view. The instruction getter switches on the
 * activity's state, and the link command and the HasLink flag use the media manager with one fixed
 * document key. The texts and key are the cleaning ones: CellulaText.CleaningInstruction and
 * "CleaningSopDocumentNumber".
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.FunctionalChecks
{
    public class FunctionalChecksActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// Kept as the concrete type so the Instruction getter can read State.
        /// </summary>
        private readonly FunctionalChecksActivity _activity;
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
        public FunctionalChecksActivityViewModel(FunctionalChecksActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            // There is no can-execute predicate; availability is exposed only through HasLink.
            LinkCommand = new DelegateCommand(Link);
        }

        /// <summary>
        /// Gets activity instruction
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                // All three handled states return the same instruction and finish texts.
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

                // Any state outside the three cases reaches this throw, so the getter fails for
                // it.
                throw new ArgumentOutOfRangeException();
            }
        }

        private void Link()
        {
            _mediaManager.OpenDocument(
                "CleaningSopDocumentNumber");
        }

        /// <summary>
        /// Checked on each read with the same key that Link passes to OpenDocument.
        /// </summary>
        public bool HasLink => _mediaManager.IsDocumentAvailable(
            "CleaningSopDocumentNumber");
    }
}
