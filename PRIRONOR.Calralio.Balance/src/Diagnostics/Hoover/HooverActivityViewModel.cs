/*
 * Binds a hoover test view to the settings of one HooverActivity. The location fields, output
 * folder and mode are registered against the activity's settings, and the three numeric test
 * fields are converted between text and int. Change notifications from the activity are re-raised
 * here, and a state or error change also refreshes command availability, the instruction, input
 * enablement and the button label. Proceed starts the activity while it awaits start and finishes
 * it once it is ready to finish. Reset asks for confirmation only when there is unsaved data, then
 * releases the activity's run and restores the inputs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.WindowsAPICodePack.Dialogs;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
    /// <summary>
    /// Binds the location, folder and test settings to the activity settings and drives Proceed,
    /// Reset and folder selection from the activity state.
    /// </summary>
    public class HooverActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// Shared by every instance; Proceed and Reset log all caught exceptions here instead of
        /// letting them reach the view.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Assigned once in the constructor, and every pass-through property reads its state live
        /// from here.
        /// </summary>
        private HooverActivity _activity;
        /// <summary>
        /// Used only to publish ConnectionRequiredEvent when Proceed hits a connector failure.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;
        /// <summary>
        /// Used only by OpenSop to open the procedure document.
        /// </summary>
        private readonly IMediaManager _mediaManager;

        /// <summary>
        /// True only for StandardSequence, the one mode whose field is Repetitions; the
        /// HooverModeValue setter raises this so the view can swap panels.
        /// </summary>
        public bool ShowStandardSequenceSettings
        {
            get
            {
                return HooverModeValue == HooverMode.StandardSequence;
            }
        }

        /// <summary>
        /// Both internal repeatability modes share the duration and start delay fields, so either
        /// one shows the same panel.
        /// </summary>
        public bool ShowInternalRepeatabilitySettings
        {
            get
            {
                return HooverModeValue == HooverMode.InternalRepeatability || HooverModeValue == HooverMode.InternalRepeatabilityHalfLoad;
            }
        }

        /// <summary>
        /// Only errors of the fields shown for the chosen mode count; hidden fields never block
        /// Proceed.
        /// </summary>
        private bool HasHooverSettingsError
        {
            // For example, in StandardSequence a bad DurationInMinutes left over from another mode
            // yields false here, so Proceed stays enabled.
            get
            {
                // && binds tighter than ||, so each mode is checked only against its own fields.
                return HooverModeValue == HooverMode.StandardSequence && GetErrors(nameof(Repetitions)) != null ||
                       (HooverModeValue == HooverMode.InternalRepeatability || HooverModeValue == HooverMode.InternalRepeatabilityHalfLoad) &&
                       (GetErrors(nameof(DurationInMinutes)) != null || GetErrors(nameof(StartDelayInMinutes)) !=null);
            }
        }

        /// <summary>
        /// Location field that ProceedCommand observes; the explicit raise after SetProperty is
        /// what makes the command re-check CanProceed.
        /// </summary>
        public string Room
        {
            get { return GetProperty(() => Room); }
            set
            {
                SetProperty(() => Room, value);
                RaisePropertyChanged(nameof(Room));
            }
        }

        /// <summary>
        /// Same pattern as Room; CanProceed requires this field to have no errors before starting.
        /// </summary>
        public string Floor
        {
            get { return GetProperty(() => Floor); }
            set
            {
                SetProperty(() => Floor, value);
                RaisePropertyChanged(nameof(Floor));
            }
        }

        /// <summary>
        /// Same pattern as Room, observed by ProceedCommand.
        /// </summary>
        public string Building
        {
            get { return GetProperty(() => Building); }
            set
            {
                SetProperty(() => Building, value);
                RaisePropertyChanged(nameof(Building));
            }
        }

        /// <summary>
        /// Same pattern as Room, observed by ProceedCommand.
        /// </summary>
        public string City
        {
            get { return GetProperty(() => City); }
            set
            {
                SetProperty(() => City, value);
                RaisePropertyChanged(nameof(City));
            }
        }

        /// <summary>
        /// Preselected in the constructor when CountryList offers more than one entry; otherwise it
        /// starts with whatever the registration provides.
        /// </summary>
        public string Country
        {
            get {
                return GetProperty(() => Country);
            }
            set {
                SetProperty(() => Country, value);
                RaisePropertyChanged(nameof(Country));
            }
        }

        /// <summary>
        /// Output folder for the test, defaulted in the constructor and replaced only by a
        /// confirmed SelectFolder dialog.
        /// </summary>
        public string Path
        {
            get { return GetProperty(() => Path); }
            set
            {
                SetProperty(() => Path, value);
                RaisePropertyChanged(nameof(Path));
            }
        }

        /// <summary>
        /// Kept as text so invalid input can be shown as a validation error instead of failing the
        /// binding.
        /// </summary>
        public string Repetitions
        {
            get { return GetProperty(() => Repetitions); }
            set
            {
                SetProperty(() => Repetitions, value);
                RaisePropertyChanged(nameof(Repetitions));
                // Proceed observes HasHooverSettingsError, so each test field raises it to
                // re-evaluate the command.
                RaisePropertyChanged(nameof(HasHooverSettingsError));
            }
        }

        /// <summary>
        /// Defaults to "20" when an internal repeatability mode is chosen; like Repetitions, it
        /// reaches the settings only through ConvertToInt.
        /// </summary>
        public string DurationInMinutes
        {
            get { return GetProperty(() => DurationInMinutes); }
            set
            {
                SetProperty(() => DurationInMinutes, value);
                RaisePropertyChanged(nameof(DurationInMinutes));
                RaisePropertyChanged(nameof(HasHooverSettingsError));
            }
        }

        /// <summary>
        /// Defaults to "0" for the internal repeatability modes, so a fresh selection starts
        /// without delay.
        /// </summary>
        public string StartDelayInMinutes
        {
            get { return GetProperty(() => StartDelayInMinutes); }
            set
            {
                SetProperty(() => StartDelayInMinutes, value);
                RaisePropertyChanged(nameof(StartDelayInMinutes));
                RaisePropertyChanged(nameof(HasHooverSettingsError));
            }
        }

        /// <summary>
        /// Read from the settings on each access; the constructor uses it to choose the initial
        /// country.
        /// </summary>
        public IList<string> CountryList
        {
            get { return _activity.Settings.CountryList; }
        }


        /// <summary>
        /// The activity's initialization removes ExternalRepeatability, Continuous and AbaTest from
        /// this list, so the view offers only the remaining modes.
        /// </summary>
        public IList<HooverMode> HooverModeList
        {
            get { return _activity.Settings.HooverModeList; }
        }

        public string Name
        {
            get { return _activity.Name; }
        }

        /// <summary>
        /// Not raised by itself on change; the activity handler refreshes Instruction instead,
        /// which is where the error is shown.
        /// </summary>
        public ErrorState ErrorState
        {
            get { return _activity.ErrorState; }
        }

        /// <summary>
        /// Inputs are editable only while the activity waits for Start; CanSelectFolder reuses this
        /// so the folder cannot change during a run.
        /// </summary>
        public bool InputEnabled
        {
            get { return _activity.State == HooverActivityState.AwaitingStart; }
        }

        /// <summary>
        /// Pass-through of the core's progress; _activity_PropertyChanged re-raises it when the
        /// activity reports a change.
        /// </summary>
        public int ProgressPercent
        {
            get { return _activity.ProgressPercent; }
        }

        /// <summary>
        /// Pass-through like ProgressPercent, refreshed from the same handler.
        /// </summary>
        public TimeSpan TimeLeft
        {
            get { return _activity.TimeLeft; }
        }

        public bool ShowProgressAndLogs
        {
            get {
                // Progress and logs appear only once the step has left setup and mode switching.
                return (_activity.State != HooverActivityState.AwaitingStart
                        && _activity.State != HooverActivityState.Initialize
                        && _activity.State != HooverActivityState.SwitchingMode
                        && _activity.State != HooverActivityState.AwaitingApprovedModeSwitch);
            }
        }

        /// <summary>
        /// Exposed as IEnumerable, so the view only reads the log collection and does not change
        /// it.
        /// </summary>
        public IEnumerable<HooverLog> HooverLogs
        {
            get { return _activity.HooverLogs; }
        }

        /// <summary>
        /// Raised by Reset when the activity has unsaved data; the view shows the dialog and passes
        /// the answer to the callback.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        /// <summary>
        /// Registered to the settings like the other fields, but nothing here raises a change for
        /// it and ProceedCommand does not observe it.
        /// </summary>
        public string BalanceName
        {
            get { return GetProperty(() => BalanceName); }
            set
            {
                SetProperty(() => BalanceName, value);
            }
        }

        /// <summary>
        /// Registered to the settings, so the constructor's call to SetHooverModeDefaultValues sees
        /// the mode already held there.
        /// </summary>
        public HooverMode HooverModeValue
        {
            get
            {
                return GetProperty(() => HooverModeValue);
            }
            set
            {
                // Changing the mode overwrites that mode's fields with defaults, discarding values
                // typed before.
                SetProperty(() => HooverModeValue, value);
                SetHooverModeDefaultValues();
                RaisePropertyChanged(nameof(ShowStandardSequenceSettings));
                RaisePropertyChanged(nameof(ShowInternalRepeatabilitySettings));
                RaisePropertyChanged(nameof(HasHooverSettingsError));
            }
        }

        /// <summary>
        /// Created after all registrations so the properties it observes already exist; its label
        /// comes from ProceedLabel.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Always enabled through CanReset; the confirmation and the catch in Reset decide what
        /// actually happens.
        /// </summary>
        public DelegateCommand ResetCommand { get; }

        /// <summary>
        /// Enabled only while InputEnabled is true; the activity handler re-evaluates it on each
        /// state or error change.
        /// </summary>
        public DelegateCommand SelectFolderCommand { get; }

        /// <summary>
        /// Always enabled and needs no activity state.
        /// </summary>
        public DelegateCommand OpenSopCommand { get; }

        /// <summary>
        /// The order matters: dependencies are checked, then properties are registered and commands
        /// created, and only then are defaults assigned, so those assignments reach the registered
        /// settings and the observing command.
        /// </summary>
        public HooverActivityViewModel(HooverActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
        {
            // A null dependency fails at construction instead of at first use in a binding or
            // command.
            if (activity == null) throw new ArgumentNullException(nameof(activity));
            if (eventNotifier == null) throw new ArgumentNullException(nameof(eventNotifier));
            if (mediaManager == null) throw new ArgumentNullException(nameof(mediaManager));

            _activity = activity;
            _eventNotifier = eventNotifier;
            _mediaManager = mediaManager;
            // ResetCommand is not tied to any observed property, so its availability never
            // changes.
            ResetCommand = new DelegateCommand(Reset, CanReset);
            OpenSopCommand = new DelegateCommand(OpenSop);
            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();

            // Each registration ties a view model property to the settings property of the same
            // name.
            RegisterProperty<string>(_activity.Settings, nameof(IHooverSettings.BalanceName));
            RegisterProperty<string>(_activity.Settings, nameof(IHooverSettings.Room));
            RegisterProperty<string>(_activity.Settings, nameof(IHooverSettings.Floor));
            RegisterProperty<string>(_activity.Settings, nameof(IHooverSettings.Building));
            RegisterProperty<string>(_activity.Settings, nameof(IHooverSettings.City));
            RegisterProperty<string>(_activity.Settings, nameof(IHooverSettings.Country));
            RegisterProperty<string>(_activity.Settings, nameof(IHooverSettings.Path));

            // Text is converted to int on the way in, so ConvertToInt failures become validation
            // errors for that field.
            RegisterProperty<int, string>(_activity.Settings, nameof(IHooverSettings.Repetitions), i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, nameof(IHooverSettings.DurationInMinutes), i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, nameof(IHooverSettings.StartDelayInMinutes), i => ConvertToInt(i), i => i.ToString());

            RegisterProperty<HooverMode>(_activity.Settings, nameof(IHooverSettings.HooverModeValue));

            // Proceed re-evaluates whenever a location field, the folder or the test settings
            // error changes; state changes are raised from the activity handler.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed).ObservesProperty(() => Room).ObservesProperty(() => Floor).ObservesProperty(() => Building).ObservesProperty(() => City).ObservesProperty(() => Country).ObservesProperty(() => Path).ObservesProperty(()=> HasHooverSettingsError);
            // The activity handler refreshes this command, since it depends on the activity state
            // rather than on a field here.
            SelectFolderCommand = new DelegateCommand(SelectFolder, CanSelectFolder);
            // Subscribed for the life of this view model; nothing here unsubscribes it.
            _activity.PropertyChanged += _activity_PropertyChanged;

            // Default output folder; the technician can change it with SelectFolder.
            Path = @"C:\LARS_III\Hoover\Data";
            // Fills the fields of the mode held in the settings, for example Repetitions "1" for
            // StandardSequence.
            SetHooverModeDefaultValues();

            // Preselects the first country only when there is more than one to choose from.
            if (CountryList.Count > 1)
                Country = CountryList[0];
        }

        /// <summary>
        /// Maps activity notifications onto this view model's own property names so the view binds
        /// only here.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // State and error both change the instruction, the enabled input and the button
                // label, so both refresh the same set.
                case nameof(_activity.State):
                case nameof(_activity.ErrorState):
                    ProceedCommand.RaiseCanExecuteChanged();
                    SelectFolderCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(InputEnabled));
                    RaisePropertyChanged(nameof(ShowProgressAndLogs));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    break;
                case nameof(_activity.ProgressPercent):
                    RaisePropertyChanged(nameof(ProgressPercent));
                    break;
                case nameof(_activity.TimeLeft):
                    RaisePropertyChanged(nameof(TimeLeft));
                    break;
                case nameof(_activity.HooverLogs):
                    RaisePropertyChanged(nameof(HooverLogs));
                    break;
            }
        }

        /// <summary>
        /// For example, State ReadyToFinish gives the Finish text, while Downloading-like running
        /// states such as Started fall to Next.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                // The one button starts the test, finishes it, or otherwise shows Next.
                switch (_activity.State)
                {
                    case HooverActivityState.AwaitingStart:
                        return PRIRONOR.Calralio.Properties.Text.Start;
                    case HooverActivityState.ReadyToFinish:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    default:
                        return PRIRONOR.Calralio.Properties.Text.Next;
                }
            }
        }

        public Instruction Instruction
        {
            get
            {
                // An error state takes precedence over the normal step instruction.
                switch (_activity.ErrorState)
                {
                    case ErrorState.NoValidWeight:
                        return new Instruction(Properties.Text.NoValidWeightError,
                            Properties.Text.NoValidWeightInstruction, InstructionCharacter.Exclamation);
                    case ErrorState.WrongBalanceUnit:
                        return new Instruction(Properties.Text.InvalidBalanceUnitSettingError,
                            Properties.Text.InvalidBalanceUnitSettingInstruction, InstructionCharacter.Exclamation);
                    case ErrorState.WrongDsmUnit:
                        return new Instruction(Properties.Text.UnsupportedDsmUnitError,
                            Properties.Text.UnsupportedDsmUnitInstruction, InstructionCharacter.Exclamation);
                    case ErrorState.InstrumentBusy:
                        return new Instruction(Properties.Text.InstrumentBusyError,
                            Properties.Text.InstrumentBusyInstruction, InstructionCharacter.Exclamation);
                    case ErrorState.ConnectionError:
                        return new Instruction(Properties.Text.ConnectionLostPlease, InstructionCharacter.Exclamation);
                    default:
                        // no error found so check activity state
                        switch (_activity.State)
                        {
                            case HooverActivityState.AwaitingStart:
                                return new Instruction(Properties.Text.ConfirmHooverSettingsInstruction);
                            case HooverActivityState.SwitchingMode:
                                return new Instruction(Properties.Text.SwitchingToServiceModeInstruction);
                            case HooverActivityState.AwaitingApprovedModeSwitch:
                                return new Instruction(Properties.Text.AwaitingModeSwitchInstruction);
                            case HooverActivityState.GetEaromCommands:
                            case HooverActivityState.SendEaromCommands:
                            case HooverActivityState.Started:
                            case HooverActivityState.Starting:
                            case HooverActivityState.Stopping:
                                return new Instruction(Properties.Text.Hoovering);
                            case HooverActivityState.ReadyToFinish:
                                // The format argument fills the placeholder in the finished text
                                // with a colon.
                                return new Instruction(string.Format(Properties.Text.HooveringFinishedInstruction, ":"));
                            default:
                                return new Instruction("");
                        }
                }
            }
        }

        /// <summary>
        /// async void because commands cannot await; every exception is caught here so none reaches
        /// the dispatcher unobserved.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                // Any other state does nothing, so clicking during mode switching or recording is
                // a no-op.
                switch (_activity.State)
                {
                    case HooverActivityState.AwaitingStart:
                        // Awaited so a failure while starting ends up in the catch blocks below
                        // instead of being lost.
                        await _activity.StartAsync();
                        break;
                    case HooverActivityState.ReadyToFinish:
                        // Finish throws unless the activity is in ReadyToFinish; such a throw is
                        // logged by the general catch.
                        _activity.Finish();
                        break;
                }
            }
            catch (ConnectorException ce)
            {
                // A connector failure also asks the application to restore the connection.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Example: in AwaitingStart with all location fields valid, StandardSequence and
        /// Repetitions "abc" gives an error on Repetitions, so this returns false; in ReadyToFinish
        /// the same input returns true.
        /// </summary>
        public bool CanProceed()
        {
            // Finishing needs no validation; starting needs every location field and the active
            // mode's fields valid.
            return _activity.State == HooverActivityState.ReadyToFinish ||
                   (_activity.State == HooverActivityState.AwaitingStart &&
                   GetErrors(nameof(Room)) == null &&
                   GetErrors(nameof(Floor)) == null &&
                   GetErrors(nameof(Building)) == null &&
                   GetErrors(nameof(City)) == null &&
                   GetErrors(nameof(Country)) == null &&
                   GetErrors(nameof(Path)) == null &&                       
                   GetErrors(nameof(Floor)) == null &&
                   !HasHooverSettingsError
                  );
        }

        /// <summary>
        /// Always true, so the button stays enabled; a Reset with no run in progress throws inside
        /// _activity.Reset and is only logged.
        /// </summary>
        public bool CanReset()
        {
            return true;
        }

        /// <summary>
        /// Reflects InputEnabled, so it changes only when the activity state changes.
        /// </summary>
        public bool CanSelectFolder()
        {
            return InputEnabled;
        }

        private void Reset()
        {
            try
            {
                // Only unsaved data asks for confirmation; declining leaves the run and values
                // untouched.
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(
                                        new Confirmation(Confirmation.ConfirmationMode.ConfirmCancel)
                                        {
                                            Title = PRIRONOR.Calralio.Properties.Text.CancelConfirmationTitle,
                                            Content = PRIRONOR.Calralio.Properties.Text.CancelConfirmationMessage
                                        },
                                        r =>
                                        {
                                            if (r.Confirmed)
                                            {
                                                // Releases the waiting run first, then restores the
                                                // inputs from the settings.
                                                _activity.Reset();
                                                ResetToModelValues();
                                            }
                                        });
                }
                else
                {
                    // Without unsaved data the run is released and inputs restored straight away,
                    // with no dialog.
                    _activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception ex)
            {
                // Covers the no-confirmation branch; exceptions raised later inside the
                // confirmation callback are not caught by this block.
                Logger.Error(ex);
            }
        }

        private void SelectFolder()
        {
            // Folder picker with a single selection; a cancelled dialog leaves Path unchanged.
            var dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            dialog.Multiselect = false;
            // The dialog opens at the current folder.
            dialog.InitialDirectory = Path;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                // FileName holds the chosen folder path when IsFolderPicker is set.
                Path = dialog.FileName;
            }
        }

        /// <summary>
        /// Other modes have no defaults here, so their fields keep whatever they held before.
        /// </summary>
        private void SetHooverModeDefaultValues()
        {
            switch (HooverModeValue)
            {
                case HooverMode.StandardSequence:
                    Repetitions = "1";
                    break;
                case HooverMode.InternalRepeatability:
                case HooverMode.InternalRepeatabilityHalfLoad:
                    DurationInMinutes = "20";
                    StartDelayInMinutes = "0";
                    break;
            }
        }

        /// <summary>
        /// Example: "20" passes the length check and parses to 20; "abc" passes the length check
        /// but int.Parse throws FormatException; an empty string fails the length check.
        /// </summary>
        private int ConvertToInt(string input)
        {
            // Limits the text to 1 to 9 characters, so a 10-digit number never reaches int.Parse.
            HooverSettings.CheckTextLength(input, 1, 9);

            return int.Parse(input);
        }

        /// <summary>
        /// Opens the test's standard operating procedure through the media manager.
        /// </summary>
        private void OpenSop()
        {
            // The document is looked up by this key, not by a file path.
            _mediaManager.OpenDocument("HooverTestProceduresSOPDocumentNumber");
        }
    }
}
