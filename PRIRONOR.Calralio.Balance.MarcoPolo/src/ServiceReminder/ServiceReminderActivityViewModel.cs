using System;
using System.ComponentModel;
using Prism.Commands;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.ServiceReminder
{
    /// <summary>
    /// ServiceReminderActivityViewModel contains all the bindable properties for the ViewModel
    /// </summary>
    /// <seealso cref="ValidatableObservableObject" />
    /// <seealso cref="IViewModel" />
    public class ServiceReminderActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly ServiceReminderActivity _activity;
        private readonly IEventNotifier _eventNotifier;
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Gets the view model name.
        /// </summary>
        public string Name => _activity.Name;

        /// <summary>
        /// Gets instructions to user.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                // Any state other than the three listed throws from the getter.
                switch (_activity.State)
                {
                    case ServiceReminderState.Editing:
                    case ServiceReminderState.Finished:
                        return new Instruction(Text.SelectSettingsServiceReminderClickFinish);

                    case ServiceReminderState.Loading:
                        // The busy warning appears only while Loading with ErrorState
                        // NoConnection.
                        if (_activity.ErrorState == ErrorState.NoConnection)
                        {
                            return new Instruction(Text.InstrumentBusyInstruction, InstructionCharacter.ExclamationMark);
                        }
                        return new Instruction(Text.DownloadingDataInstruction);
                }

                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets the command to execute when the Procced or Finish button is clicked.
        /// Click on quit when the user doesn't want to complete the Service Reminder.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Gets the selected state to disable or enable the Service Reminder.
        /// </summary>
        public bool IsDeactivateChecked
        {
            get
            {
                return GetProperty<bool>();
            }
            set
            {
                SetProperty(value);
            }
        }

        /// <summary>
        /// Gets the current interval value.
        /// </summary>
        public int CurrentWorkingHours
        {
            get
            {
                return GetProperty<int>();
            }
            set
            {
                SetProperty(value);
            }
        }
        /// <summary>
        /// Gets or sets the new interval value.
        /// </summary>
        public string NewWorkingHours
        {
            get
            {
                return GetProperty<string>();
            }
            set
            {
                SetProperty(value);
            }
        }

        /// <summary>
        /// Gets or sets the new interval value can be changed.
        /// </summary>
        public bool IsWorkingHoursEditable
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the opacity for the controls.
        /// </summary>
        public decimal ControlsOpacity
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceReminderActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="eventNotifier">The event notifier.</param>
        public ServiceReminderActivityViewModel(ServiceReminderActivity activity, IEventNotifier eventNotifier)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }
            _activity = activity;

            if (eventNotifier == null)
            {
                throw new ArgumentNullException(nameof(eventNotifier));
            }
            _eventNotifier = eventNotifier;

            // CanProceed is re-evaluated only when RaiseCanExecuteChanged is called, which this
            // class does only on ErrorsChanged.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);

            RegisterProperty<bool>(_activity, nameof(_activity.IsDeactivateChecked));
            RegisterProperty<int>(_activity, nameof(_activity.CurrentWorkingHours));
            // Text from the view is parsed with IntFromString, and text that is not a whole number
            // becomes null.
            RegisterProperty<int?, string>(_activity, nameof(_activity.NewWorkingHours), IntFromString, i => i.ToString());
            _activity.PropertyChanged += _activity_PropertyChanged;

            ErrorsChanged += ServiceReminderActivityViewModel_ErrorsChanged;
        }

        private int? IntFromString(string stringValue)
        {
            int intValue;
            // Non-numeric, empty or overflowing input gives null: "12a" and "3000000000" both
            // yield null.
            if (Int32.TryParse(stringValue, out intValue))
            {
                return intValue;
            }
            return null;
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_activity.IsDeactivateChecked):                    
                    // Both values are plain auto-properties, so their notifications are raised by
                    // hand. Opacity is 0.5 while deactivated and 1 otherwise.
                    IsWorkingHoursEditable = !_activity.IsDeactivateChecked;
                    RaisePropertyChanged(nameof(IsWorkingHoursEditable));
                    ControlsOpacity = IsDeactivateChecked ? 0.5M : 1;
                    RaisePropertyChanged(nameof(ControlsOpacity));

                    // make sure the validation error is removed if Service Reminder is deactivated
                    if (IsDeactivateChecked)
                    {
                        ClearError(nameof(NewWorkingHours));
                    }
                    else
                    {
                        // Re-enabling runs validation on the entered value again.
                        Validate(nameof(NewWorkingHours), true);
                    }
                    break;
                case nameof(_activity.State):
                case nameof(_activity.ErrorState):
                    // State and ErrorState changes refresh Instruction here.
                    RaisePropertyChanged(nameof(Instruction));
                    break;
            }
        }

        private void ServiceReminderActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            // Validation errors change HasErrors, which CanProceed reads.
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Proceeds this instance if there is no validation error.
        /// </summary>
        private async void Proceed()
        {
            // As an async void handler no caller can observe exceptions, so every failure must end
            // here.
            try
            {
                await _activity.Proceed();
            }
            catch (PRIRONOR.Calralio.Connector.ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                // The state returns to Editing only if the core is still connected and
                // initialized; otherwise it stays Loading.
                if (_activity.Core.CoreState == CoreState.ConnectedBalanceInitialized)
                {
                    _activity.State = ServiceReminderState.Editing;
                }
            }
            catch (Exception ex)
            {
                // Any other failure is only logged, and the state is left as the activity set it.
                Logger.Error(ex);
            }            
        }

        /// <summary>
        /// Called when the DelegateCommand.CanExecuteChanged event of ProceedCommand fires.
        /// </summary>
        /// <returns></returns>
        private bool CanProceed()
        {
            // Loading is allowed so that a failed attempt can be retried, but never while
            // validation errors exist.
            return (_activity.State == ServiceReminderState.Editing
                    || _activity.State == ServiceReminderState.Loading) && !HasErrors;
        }
    }
}
