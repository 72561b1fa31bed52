/*
 * Drives the visual inspection screen. Instruction returns one fixed text for the Ready, Waiting,
 * ReadyToFinish and Finished states, and Proceed starts the activity when it is Ready or finishes
 * it when it is ReadyToFinish. Errors from either step stay inside Proceed: cancellation is
 * ignored, a connector failure publishes a ConnectionRequiredEvent through the injected notifier,
 * and any other exception is logged.
 */
using System;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.VisualInspection
{
    /// <summary>
    /// Provides the logic the visual inspection process.
    /// </summary>
    public class VisualInspectionActivityViewModel : ChecklistActivityViewModel
    {
        private readonly VisualInspectionActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        /// <summary>
        /// Initializes a new instance of the VisualInspectionActivityViewModel class.
        /// </summary>
        /// <param name="activity">Needed to access checklist items.</param>
        /// <param name="eventNotifier">Provides functionality to raise events, that notify about a required connection.</param>
        /// <exception cref="ArgumentNullException"><paramref name="activity"/> is <c>null</c></exception>
        /// <exception cref="ArgumentNullException"><paramref name="eventNotifier"/> is <c>null</c></exception>
        public VisualInspectionActivityViewModel(VisualInspectionActivity activity, IEventNotifier eventNotifier)
            : base(activity)
        {
            // This check runs after base(activity), so the base constructor receives the activity
            // before it is checked here.
            if(activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if(eventNotifier == null)
            {
                throw new ArgumentNullException(nameof(eventNotifier));
            }

            _activity = activity;
            _eventNotifier = eventNotifier;
        }


        public override Instruction Instruction
        {
            get
            {
                // Aborted and any unlisted state throw, so this getter must not
                // be read in those states.
                switch (_activity.State)
                {
                    case ChecklistActivityState.Ready:
                    case ChecklistActivityState.Waiting:
                    case ChecklistActivityState.ReadyToFinish:
                    case ChecklistActivityState.Finished:
                    {
                        return new Instruction(DrabeBexText.VisualInspectionInstruction);
                    }
                    case ChecklistActivityState.Aborted:
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Callers cannot await an async void method, so every exception is handled here; states
        /// other than Ready and ReadyToFinish match no case and the method does nothing.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case ChecklistActivityState.Ready:
                    {
                        await _activity.StartAsync();
                        break;
                    }
                    case ChecklistActivityState.ReadyToFinish:
                    {
                        await _activity.Finish();
                        break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                
            }
            catch (ConnectorException)
            {
                // Connector errors are not logged; only the event is published.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception ex)
            {
                // Any other exception is logged with a new Logger and not rethrown, leaving the
                // activity in whatever state the failed call reached.
                new Logger().Error(ex);
            }
        }
    }
}
