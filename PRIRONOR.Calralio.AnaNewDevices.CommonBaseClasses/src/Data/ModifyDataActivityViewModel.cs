using System;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// General ViewModel when setting device props
    /// </summary>
    public abstract class ModifyDataActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// The logger
        /// </summary>
        protected static readonly ILogger Logger = new Logger();

        /// <summary>
        /// The activity
        /// </summary>
        private readonly ModifyDataActivity _activity;

        /// <summary>
        /// The media manager
        /// </summary>
        private readonly IMediaManager _mediaManager;

        /// <summary>
        /// Instruction text shown to the user.
        /// </summary>
        /// <value>
        /// The instruction text.
        /// </value>
        protected abstract string InstructionText { get; }

        /// <summary>
        /// Name of the given Activity.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name => _activity.Name;

        /// <summary>
        /// Name of the Property, depends on the device state,
        /// therefore do not remove.
        /// </summary>
        /// <value>
        /// The name of the property.
        /// </value>
        public string PropertyName => _activity.PropertyName;

        /// <summary>
        /// Gets a value indicating whether this <see cref="ModifyDataActivityViewModel"/> has service manual.
        /// </summary>
        /// <value>
        ///   <c>true</c> if service manual is available otherwise, <c>false</c>.
        /// </value>
        public bool HasServiceManual => _mediaManager?.IsDocumentAvailable(ChecklistServiceManualNumber) ?? false;

        /// <summary>
        /// Gets the open service manual command.
        /// </summary>
        /// <value>The open service manual command.</value>
        public DelegateCommand OpenServiceManualCommand { get; }

        /// <summary>
        /// Indicates if the Reset button should be visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show reset button]; otherwise, <c>false</c>.
        /// </value>
        public virtual bool ShowResetButton => true;

        /// <summary>
        /// Request for Cancel Activity Confirmation.
        /// </summary>
        /// <value>
        /// The cancel confirmation request.
        /// </value>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        /// <summary>
        /// The setting changed comment request.
        /// </summary>
        /// <value>
        /// The setting changed comment request.
        /// </value>
        public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

        /// <summary>
        /// Getter for accessing the Device Property.
        /// </summary>
        /// <value>
        /// The single string property.
        /// </value>
        public SingleStringBaseProperty SingleStringProperty => _activity.SingleStringProperty;

        /// <summary>
        /// true if editing with proceed button.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can edit; otherwise, <c>false</c>.
        /// </value>
        public virtual bool CanEdit => _activity.State == ModifyDataState.Editing;

        /// <summary>
        /// Determines whether this instance can reset.
        /// </summary>
        /// <returns></returns>
        public bool CanReset()
        {
            return _activity.State == ModifyDataState.Editing;
        }

        /// <summary>
        /// Determines whether this instance can proceed.
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanProceed()
        {
            // Error also allows Proceed, so the user can acknowledge a failure; Execute then
            // completes the activity.
            if (_activity.State == ModifyDataState.Editing || _activity.State == ModifyDataState.Error)
            {
                // Both the view model and the edited property must be free of validation errors.
                if (!HasErrors && SingleStringProperty != null)
                {
                    return !SingleStringProperty.HasErrors;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the proceed command.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Gets or sets the reset command.
        /// </summary>
        public DelegateCommand ResetCommand { get; }

        /// <summary>
        /// Gets the instruction text depending on the state
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                // Initializing, Editing and Loading share the normal instruction; any other state
                // shows an empty one.
                switch (_activity.State)
                {
                    case ModifyDataState.Initializing:
                    case ModifyDataState.Editing:
                    case ModifyDataState.Loading:
                        return new Instruction(InstructionText);

                    case ModifyDataState.Error:
                        return new Instruction(
                            CommonBaseClasses.Properties.CommonBaseClassesText.FailedInstruction,
                            Text.InstrumentBusyInstruction,
                            InstructionCharacter.Error);

                    default:
                        return new Instruction(string.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the label for the proceeding Button.
        /// </summary>
        public virtual string ProceedLabel => CommonBaseClasses.Properties.CommonBaseClassesText.Finish;

        /// <summary>
        /// The checklist service manual number
        /// </summary>
        protected virtual string ChecklistServiceManualNumber { get; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyDataActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <exception cref="ArgumentNullException"><paramref name="activity"/> is <see langword="null"/>.</exception>
        public ModifyDataActivityViewModel(ModifyDataActivity activity)
        {
            // This constructor has no media manager, so HasServiceManual is always false and
            // OpenServiceManualCommand stays null.
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            _activity = activity;

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetCommand = new DelegateCommand(Reset, CanReset);

            // With no property there is nothing to watch; Proceed is then never enabled.
            if (SingleStringProperty != null)
            {
                SingleStringProperty.PropertyChanged += SingleStringProperty_PropertyChanged;
            }

            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyDataActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="mediaManager">The mediaManager.</param>
        /// <exception cref="ArgumentNullException">activity</exception>
        /// <exception cref="ArgumentNullException">mediaManager</exception>
        public ModifyDataActivityViewModel(ModifyDataActivity activity, IMediaManager mediaManager)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            // Only this constructor creates the service-manual command, so the media manager is
            // required here.
            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            _activity = activity;
            _mediaManager = mediaManager;

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);

            if (SingleStringProperty != null)
            {
                SingleStringProperty.PropertyChanged += SingleStringProperty_PropertyChanged;
            }

            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        /// <summary>
        /// opens the service manual.
        /// </summary>
        private void OpenServiceManual()
        {
            _mediaManager.OpenDocument(ChecklistServiceManualNumber);
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Activity control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // State drives both commands, the instruction and edit mode, so all of them are
            // refreshed together.
            if (e.PropertyName == "State")
            {
                ProceedCommand.RaiseCanExecuteChanged();
                ResetCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("CanEdit");
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the SingleStringProperty control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void SingleStringProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A new value can change validation errors, so Proceed's availability is checked
            // again.
            if (e.PropertyName == "NewValue")
            {
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Proceeds this instance.
        /// </summary>
        private void Proceed()
        {
            _activity.Execute();
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        private void Reset()
        {
            try
            {
                // Unsaved changes are dropped only after the user confirms; with none, the reset
                // happens at once.
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(
              new Confirmation(Confirmation.ConfirmationMode.YesNo)
              {
                  Title = PRIRONOR.Calralio.Properties.Text.CancelConfirmationTitle,
                  Content = PRIRONOR.Calralio.Properties.Text.CancelConfirmationMessage
              },
              r =>
              {
                  // The activity is reset first, then this view model reloads its fields from the
                  // model.
                  if (r.Confirmed)
                  {
                      _activity.Reset();
                      ResetToModelValues();
                  }
              });
                }
                else
                {
                    _activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception ex)
            {
                // A failing reset is logged and not rethrown, so the command never crashes the UI.
                Logger.Error(ex);
            }

        }
    }
}
