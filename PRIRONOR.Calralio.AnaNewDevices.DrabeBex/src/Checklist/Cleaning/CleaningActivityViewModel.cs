/*
 * View model for the cleaning checklist step. It shows one fixed instruction text and moves the
 * activity on through Proceed. It also opens a standard operating procedure document through the
 * media manager. Proceed starts the activity from Reset and finishes it from ReadyToFinish. When
 * finishing fails for lack of a connection, a ConnectionRequiredEvent is published on the event
 * notifier instead.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseTestActivity;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Cleaning
{
    /// <summary>
    /// CleaningActivityViewModel
    /// </summary>
    public class CleaningActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// Kept alongside the base so Instruction and Proceed can read its State and call
        /// StartAsync and Finish.
        /// </summary>
        private readonly ChecklistActivity _activity;
        private readonly IEventNotifier _eventNotifier;
        private readonly IMediaManager _mediaManager;

        public DelegateCommand OpenSopLinkCommand { get; }

        public CleaningActivityViewModel(ChecklistActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
            : base(activity)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (eventNotifier == null)
            {
                throw new ArgumentNullException(nameof(eventNotifier));
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            _activity = activity;
            _eventNotifier = eventNotifier;
            _mediaManager = mediaManager;
            // The command has no can-execute delegate, so it stays enabled whatever HasSopLink
            // reports.
            OpenSopLinkCommand = new DelegateCommand(OpenSopLink);
        }

        public override Instruction Instruction
        {
            get
            {
                // Every other state throws, so this view model only supports reset, perform, ready
                // to finish and finished states.
                switch (_activity.State)
                {
                    case ChecklistActivityState.Reset:
                    case ChecklistActivityState.ReadyToFinish:
                    case ChecklistActivityState.Finished:
                    case ChecklistActivityState.Perform:
                        return new Instruction(DrabeBexText.DrabeBexCleaningInstruction);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// async void: every exception must be caught here, since nothing can observe a faulted
        /// task.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                // Only Reset and ReadyToFinish do anything here; Perform, Finished and any other
                // state leave Proceed as a no-op.
                switch (_activity.State)
                {
                    case ChecklistActivityState.Reset:
                        await _activity.StartAsync();
                        break;
                    case ChecklistActivityState.ReadyToFinish:
                        await _activity.Finish();
                        break;
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (ConnectorException)
            {
                // Finish throws ConnectorException before writing the record when the core is not
                // connected, so a later Proceed from the same state tries Finish again.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception ex)
            {
                // Any other failure is logged and swallowed, so nothing reaches the caller of
                // Proceed.
                new Logger().Error(ex);
            }
        }

        private void OpenSopLink()
        {
            // HasSopLink checks the same document key, so both strings must change together.
            _mediaManager.OpenDocument("CleaningSOPDocumentNumber");
        }

        /// <summary>
        /// The SOP link is offered only when the media manager has the document.
        /// </summary>
        public bool HasSopLink => _mediaManager.IsDocumentAvailable("CleaningSOPDocumentNumber");
    }
}
