/*
 * View model for ServiceProviderActivity. It exposes the eight address lines as validated
 * properties, each registered with the base class against the matching activity property. The
 * Proceed command is enabled only while there are no validation errors, and it is re-queried
 * whenever the errors change. Proceed calls the activity's Finish. A connector failure publishes
 * ConnectionRequiredEvent; any other failure swaps the instruction to a busy warning and logs it.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public class ServiceProviderActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private static readonly ILogger Logger = new Logger();
        private readonly IEventNotifier _eventNotifier;

        private readonly ServiceProviderActivity _activity;

        public string Name => _activity.Name;
     
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Read straight from the activity. This class raises no change notification for it.
        /// </summary>
        public string ServiceTechnicianName => _activity.ServiceTechnicianName;
     
        public string Line1
        {
            get => GetProperty<string>(nameof(Line1));
            set => SetProperty(nameof(Line1), value);
        }
        public string Line2
        {
            get => GetProperty<string>(nameof(Line2));
            set => SetProperty(nameof(Line2), value);
        }
        public string Line3
        {
            get => GetProperty<string>(nameof(Line3));
            set => SetProperty(nameof(Line3), value);
        }
        public string Line4
        {
            get => GetProperty<string>(nameof(Line4));
            set => SetProperty(nameof(Line4), value);
        }
        public string Line5
        {
            get => GetProperty<string>(nameof(Line5));
            set => SetProperty(nameof(Line5), value);
        }
        public string Line6
        {
            get => GetProperty<string>(nameof(Line6));
            set => SetProperty(nameof(Line6), value);
        }
        public string Line7
        {
            get => GetProperty<string>(nameof(Line7));
            set => SetProperty(nameof(Line7), value);
        }
        public string Line8
        {
            get => GetProperty<string>(nameof(Line8));
            set => SetProperty(nameof(Line8), value);
        }

        /// <summary>
        /// Starts as the service provider prompt. Only Proceed's general catch replaces it, with
        /// the busy warning, and no code here restores it.
        /// </summary>
        public Instruction Instruction { get; private set; } = new Instruction(Text.ServiceProviderInstruction, Text.ServiceProviderSubinstruction);

        public ServiceProviderActivityViewModel(ServiceProviderActivity activity, IEventNotifier eventNotifier)
        {
            if (activity == null) throw new ArgumentNullException(nameof(activity));
            _activity = activity;

            if (eventNotifier == null) throw new ArgumentNullException(nameof(eventNotifier));
            _eventNotifier = eventNotifier;

            // The command is created before hooking ErrorsChanged and registering properties,
            // because the handler calls ProceedCommand.RaiseCanExecuteChanged.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);

            ErrorsChanged += ServiceProviderActivityViewModel_ErrorsChanged;

            RegisterProperty<string>(_activity, nameof(ServiceProviderActivity.Line1));
            RegisterProperty<string>(_activity, nameof(ServiceProviderActivity.Line2));
            RegisterProperty<string>(_activity, nameof(ServiceProviderActivity.Line3));
            RegisterProperty<string>(_activity, nameof(ServiceProviderActivity.Line4));
            RegisterProperty<string>(_activity, nameof(ServiceProviderActivity.Line5));
            RegisterProperty<string>(_activity, nameof(ServiceProviderActivity.Line6));
            RegisterProperty<string>(_activity, nameof(ServiceProviderActivity.Line7));
            RegisterProperty<string>(_activity, nameof(ServiceProviderActivity.Line8));
        }

        private void ServiceProviderActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Only validation errors gate the command. Unlike the service date view model, activity
        /// state is not checked, so the command stays enabled while a finish is running.
        /// </summary>
        private bool CanProceed()
        {
            return !HasErrors;
        }

        /// <summary>
        /// async void, so both catches keep exceptions from escaping. Finish already handles a
        /// connector failure while switching the balance on, so the ConnectorException catch here
        /// covers failures in the later name and address writes.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                await _activity.Finish();
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception e)
            {
                Instruction = new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.Warning);
                RaisePropertyChanged(nameof(Instruction));
                Logger.Error(e);
            }
        }
    }
}
