/*
 * View model for the door test. Two commands run the activity's open-all and close-all door tasks.
 * A failure from the connector publishes a connection-required event; any other exception is
 * logged. The checklist handling comes from the base view model.
 */
using System;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.Checklist.DoorTest
{
    /// <summary>
    /// View model of the door test: opens and closes the doors while the checklist is filled in.
    /// </summary>
    public class DoorTestActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// A single static logger is shared by all instances.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        private readonly DoorTestActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        public DoorTestActivityViewModel(DoorTestActivity activity, IEventNotifier eventNotifier)
            : base(activity)
        {
            _activity = activity ?? throw new ArgumentNullException(nameof(activity));
            _eventNotifier = eventNotifier ?? throw new ArgumentNullException(nameof(eventNotifier));
            // The lambda calls the activity's virtual OpenAll and CloseAll at the moment the
            // command runs, so a subclass's override is the one used.
            OpenAllCommand = new DelegateCommand(() => RunDoorCommand(_activity.OpenAll));
            CloseAllCommand = new DelegateCommand(() => RunDoorCommand(_activity.CloseAll));
        }

        public DelegateCommand OpenAllCommand { get; }

        public DelegateCommand CloseAllCommand { get; }

        public override Instruction Instruction => new Instruction(Text.DoorTestInstruction);

        /// <summary>
        /// A command handler: a lost connection is published, anything else is logged.
        /// </summary>
        private async void RunDoorCommand(Func<System.Threading.Tasks.Task> doorCommand)
        {
            // The handler is async void because DelegateCommand takes an action. Any exception has
            // to be caught here, since no caller gets a task to observe it.
            try
            {
                await doorCommand();
            }
            catch (Connector.ConnectorException)
            {
                // A connector failure does not stop the test; it is turned into an event asking
                // for the connection.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
    }
}
