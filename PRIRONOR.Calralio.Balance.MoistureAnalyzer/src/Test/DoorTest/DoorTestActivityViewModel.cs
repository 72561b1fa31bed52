/*
 * Extends the checklist view model for a door test, adding open and close commands that forward to
 * the activity and an instruction chosen from the activity's checklist state. Neither command has
 * a CanExecute check, so both stay enabled in every state. Connection failures from either door
 * call become a ConnectionRequiredEvent, and any other exception is logged instead of rethrown.
 */
using System;
using Prism.Commands;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.DoorTest
{
    public class DoorTestActivityViewModel : ChecklistActivityViewModel
    {
        private readonly DoorTestActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        // ReSharper disable once MemberCanBePrivate.Global
        public DelegateCommand OpenDoorCommand { get; }
        // ReSharper disable once MemberCanBePrivate.Global
        public DelegateCommand CloseDoorCommand { get; }

        public DoorTestActivityViewModel(DoorTestActivity activity, IEventNotifier eventNotifier)
            : base(activity)
        {
            // The base constructor has already received activity by the time this check runs, so a
            // null activity reaches the base constructor before this exception is thrown.
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (eventNotifier == null)
            {
                throw new ArgumentNullException(nameof(eventNotifier));
            }

            _activity = activity;
            _eventNotifier = eventNotifier;
            OpenDoorCommand = new DelegateCommand(OpenDoor);
            CloseDoorCommand = new DelegateCommand(CloseDoor);
        }

        public override Instruction Instruction
        {
            get
            {
                // WaitOpenDoor, DoorOpen and Failed all show the same instruction text; Success
                // and every other state throw when the instruction is read.
                switch (_activity.State)
                {
                    case ChecklistActivityState.WaitOpenDoor:
                        return new Instruction(MoistureAnalyzerText.DoorTestActivityInstruction);
                    case ChecklistActivityState.DoorOpen:
                        return new Instruction(MoistureAnalyzerText.DoorTestActivityInstruction);
                    case ChecklistActivityState.Failed:
                        return new Instruction(MoistureAnalyzerText.DoorTestActivityInstruction);
                    case ChecklistActivityState.Success:
                        throw new ArgumentOutOfRangeException();
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Exceptions are caught here because an async void method has no task to carry them;
        /// uncaught ones would be raised on the synchronization context.
        /// </summary>
        private async void OpenDoor()
        {
            try
            {
                await _activity.OpenDoor();
            }
            catch (Connector.ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception e)
            {
                // A new logger is created for each error that is logged.
                Logging.Logger logger = new Logging.Logger();
                logger.Error(e);
            }
        }

        private async void CloseDoor()
        {
            try
            {
                await _activity.CloseDoor();
            }
            catch (Connector.ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception e)
            {
                Logging.Logger logger = new Logging.Logger();
                logger.Error(e);
            }
        }
    }
}
