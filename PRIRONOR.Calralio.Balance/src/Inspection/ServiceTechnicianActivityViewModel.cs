/*
 * Exposes a ServiceTechnicianActivity to its view. The name property is registered against the
 * activity's property of the same name, and the view model also provides the instruction text and
 * a Proceed command. Proceed awaits the activity's Finish. A connector failure becomes a
 * ConnectionRequiredEvent; any other failure replaces the instruction with an error message and is
 * logged.
 */
using System;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public class ServiceTechnicianActivityViewModel: ValidatableObservableObject, IViewModel
    {
        private readonly ServiceTechnicianActivity _activity;
        private readonly IEventNotifier _eventNotifier;
        /// <summary>
        /// Static, so all instances share one logger.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Name of the activity.
        /// </summary>
        public string Name => _activity.Name;
        
        /// <summary>
        /// Command for proceeding to the next step.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Service technician name.
        /// </summary>
        public string ServiceTechnicianName
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// Instruction
        /// </summary>
        public Instruction Instruction { get; private set; } = new Instruction(Text.ServiceProviderInstruction, Text.ServiceTechnicianSubinstruction);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="activity">Activity instance.</param>
        /// <param name="eventNotifier">Event notifier instance.</param>
        public ServiceTechnicianActivityViewModel(ServiceTechnicianActivity activity, IEventNotifier eventNotifier)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }
            if (eventNotifier == null) throw new ArgumentNullException(nameof(eventNotifier));

            _activity = activity;
            _eventNotifier = eventNotifier;

            // Register the service technician name of the activity for updates.
            RegisterProperty<string>(_activity, nameof(ServiceTechnicianActivity.ServiceTechnicianName));
            // Created without a can-execute predicate, so the command is always enabled.
            ProceedCommand = new DelegateCommand(Proceed);
        }

        /// <summary>
        /// Proceed to the next step in activity.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                await _activity.Finish();
            }
            catch (ConnectorException)
            {
                // Publishes the event and returns, leaving the instruction unchanged.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                return;
            }
            catch (Exception exc)
            {
                // The Instruction setter raises no notification, so the change is announced
                // manually.
                Instruction = new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.ErrorMessage);
                RaisePropertyChanged(nameof(Instruction));
                Logger.Error(exc);
            }
        }
    }
}
