/*
 * View model for ServiceDateActivity. It exposes the activity's last and next service dates as
 * validated properties registered with the base class. It watches the activity's State to choose
 * the Instruction text. Proceed is allowed only without validation errors and in ReadyState, or in
 * LoadDateState after a failed finish. Proceed calls the activity's Finish. Connector failures
 * publish ConnectionRequiredEvent; any other failure shows a busy warning and is logged.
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
    public class ServiceDateActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private static readonly ILogger Logger = new Logger();
        private readonly IEventNotifier _eventNotifier;
        /// <summary>
        /// True only after Finish threw. It is cleared at the start of each Proceed and on every
        /// activity state change, so a retry is offered only until the state moves on.
        /// </summary>
        private bool _finishFailed;

        protected readonly ServiceDateActivity _activity;

        public string Name => _activity.Name;

        /// <summary>
        /// Virtual so a derived view model can supply different ready-state text while the rest of
        /// the state switch stays the same.
        /// </summary>
        protected virtual string ServiceDateInstruction => Text.ServiceDateInstruction;

        public Instruction Instruction { get; protected set; }

        public ServiceDateActivityState ServiceDateActivityState => _activity.State;

        public DelegateCommand ProceedCommand { get; }
        public ServiceDateActivityViewModel(ServiceDateActivity activity, IEventNotifier eventNotifier)
        {
            if (activity == null) throw new ArgumentNullException(nameof(activity));
            if (eventNotifier == null) throw new ArgumentNullException(nameof(eventNotifier));

            _activity = activity;
            _eventNotifier = eventNotifier;

            ErrorsChanged += ServiceDateActivityViewModel_ErrorsChanged;

            _activity.PropertyChanged += _activity_PropertyChanged;

            RegisterProperty<DateTime>(_activity, nameof(ServiceDateActivity.LastServiceDate));
            RegisterProperty<DateTime>(_activity, nameof(ServiceDateActivity.NextServiceDate));
            RegisterPropertyDependency(nameof(LastServiceDate), nameof(NextServiceDate), typeof(ServiceDateException));

            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
        }

        protected virtual void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only State changes are handled. A state outside the four known ones throws
            // ArgumentOutOfRangeException from inside the event handler.
            if (e.PropertyName == nameof(ServiceDateActivity.State))
            {
                _finishFailed = false;
                switch (_activity.State)
                {
                    case ServiceDateActivityState.IdleState:
                        Instruction = new Instruction("");
                        break;
                    case ServiceDateActivityState.ReadyState:
                        Instruction = new Instruction(ServiceDateInstruction, Text.ServiceDateSubinstruction);
                        break;
                    case ServiceDateActivityState.LoadDateState:
                        Instruction = new Instruction(Text.DownloadingDataInstruction, Text.PleaseWait);
                        break;
                    case ServiceDateActivityState.ErrorState:
                        Instruction = new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.Warning);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                // CanProceed depends on the activity state, so the command is re-queried on every
                // state change.
                ProceedCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ServiceDateActivityState));
            }
        }

        /// <summary>
        /// HasErrors is part of CanProceed, so any change in validation errors must re-query the
        /// command.
        /// </summary>
        private void ServiceDateActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        public DateTime LastServiceDate
        {
            get { return GetProperty<DateTime>(nameof(LastServiceDate)); }
            set { SetProperty(nameof(LastServiceDate), value); }
        }

        public DateTime NextServiceDate
        {
            get { return GetProperty<DateTime>(nameof(NextServiceDate)); }
            set { SetProperty(nameof(NextServiceDate), value); }
        }

        /// <summary>
        /// async void, so nothing can reach a caller. Every exception from Finish is therefore
        /// caught here.
        /// </summary>
        private async void Proceed()
        {
            // Clearing the flag before awaiting removes the retry path: while Finish runs, the
            // command is enabled only if the activity is still in ReadyState.
            _finishFailed = false;
            ProceedCommand.RaiseCanExecuteChanged();
            try
            {
                await _activity.Finish();
            }
            catch (ConnectorException)
            {
                // Setting the flag lets CanProceed re-enable the command if the activity was left
                // in LoadDateState, so the user can retry.
                _finishFailed = true;
                ProceedCommand.RaiseCanExecuteChanged();
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception e)
            {
                _finishFailed = true;
                ProceedCommand.RaiseCanExecuteChanged();
                Instruction = new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.Warning);
                RaisePropertyChanged(nameof(Instruction));
                Logger.Error(e);
            }
        }
        /// <summary>
        /// For example, no errors in LoadDateState with _finishFailed true gives true. The same
        /// state with the flag false gives false. Any error gives false.
        /// </summary>
        private bool CanProceed()
        {
            return !HasErrors && (_activity.State == ServiceDateActivityState.ReadyState
                || (_finishFailed && _activity.State == ServiceDateActivityState.LoadDateState));
        }
    }
}
