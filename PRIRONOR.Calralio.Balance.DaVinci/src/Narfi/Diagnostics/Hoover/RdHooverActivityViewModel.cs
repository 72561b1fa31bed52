/*
 * A view model binds a hoover test activity's settings to a view as text and enum properties,
 * validates them, and drives the activity through commands. Most edit properties read and write
 * the activity's Settings by name through the base class's GetProperty and SetProperty. Changes on
 * the activity reach the view through _activity_PropertyChanged, which re-raises the matching
 * view-model properties and re-checks the commands. ProceedCommand starts the run from
 * SelectSettings and finishes it from Results, and ResetCommand returns to the settings state,
 * asking first when data is unsaved. Instruction picks its text from ErrorState first, then from
 * State, and counts its own reads while the measurement phase runs.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.Diagnostics.Hoover;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;


namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.Diagnostics.Hoover
{
    /// <summary>
    /// Represents the view model for the <see cref="RdHooverActivity"/>.
    /// </summary>
    public class RdHooverActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Fields
        /// <summary>
        /// Static, so one logger is shared by every instance of this view model; Proceed and Reset
        /// only log failures and never rethrow.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        private RdHooverActivity _activity;
        private readonly IEventNotifier _eventNotifier;
        private readonly IMediaManager _mediaManager;
        /// <summary>
        /// Counts how many reads of Instruction in the Measure state have returned the latest
        /// external-weight message since the log count last changed; at 10 the text falls back to
        /// plain "Hoovering".
        /// </summary>
        private long _loopCounter = 0;
        /// <summary>
        /// Log count seen at the previous Measure read of Instruction; a different count means a
        /// new log entry arrived, and _loopCounter starts again from 0.
        /// </summary>
        private int _lastLogsCounter = 0;

        #endregion

        #region Constructor

        /// <summary>
        /// All three dependencies are required; a null argument throws before any field or command
        /// is set up.
        /// </summary>
        public RdHooverActivityViewModel(RdHooverActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
        {
            if (activity == null)
                throw new ArgumentNullException(nameof(activity));
            if (eventNotifier == null)
                throw new ArgumentNullException(nameof(eventNotifier));
            if (mediaManager == null)
                throw new ArgumentNullException(nameof(mediaManager));

            _activity = activity;
            _eventNotifier = eventNotifier;
            _mediaManager = mediaManager;

            // CanReset always returns true, so this command never disables itself and needs no
            // RaiseCanExecuteChanged calls.
            ResetCommand = new DelegateCommand(Reset, CanReset);
            OpenSopCommand = new DelegateCommand(OpenSop);
            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();

            // Each RegisterProperty call ties a view-model property name to _activity.Settings, so
            // the proxy getters and setters further down read and write the settings by that name.
            RegisterProperty<string>(_activity.Settings, nameof(BalanceName));
            RegisterProperty<string>(_activity.Settings, nameof(Room));
            RegisterProperty<string>(_activity.Settings, nameof(Floor));
            RegisterProperty<string>(_activity.Settings, nameof(Building));
            RegisterProperty<string>(_activity.Settings, nameof(City));
            RegisterProperty<string>(_activity.Settings, nameof(Country));
            RegisterProperty<string>(_activity.Settings, nameof(Path));
            RegisterProperty<string>(_activity.Settings, nameof(Comment));
            // Numeric settings are held as int in the settings but edited as text: the first
            // lambda turns input text into an int through ConvertToInt, and the second formats the
            // stored int back to a string.
            RegisterProperty<int, string>(_activity.Settings, nameof(Repetitions), i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, nameof(DurationInMinutes), i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, nameof(StartDelayInMinutes), i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, nameof(WeightOnPanTime), i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, nameof(WeightOffPanTime), i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, nameof(DraftShieldOpenDuration), i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, nameof(InfoSignalVolume), i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, nameof(WaitTime), i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<HooverMode>(_activity.Settings, nameof(HooverModeValue));
            RegisterProperty<DoorMode>(_activity.Settings, nameof(DoorModeValue));
            RegisterProperty<DoorMode>(_activity.Settings, nameof(DoorModeValue));
            RegisterProperty<HooverStartWeight>(_activity.Settings, nameof(HooverStartWeightValue));
            RegisterProperty<DialWeights>(_activity.Settings, nameof(DialWeightsValue));
            RegisterProperty<string>(_activity.Settings, nameof(Remark));

            // ObservesProperty makes Prism re-query CanProceed whenever one of these properties
            // raises PropertyChanged. That is why several setters also raise
            // HasHooverSettingsError, which is private but still observed here.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed)
                .ObservesProperty(() => Room)
                .ObservesProperty(() => Floor)
                .ObservesProperty(() => Building)
                .ObservesProperty(() => City)
                .ObservesProperty(() => Country)
                .ObservesProperty(() => Path)
                .ObservesProperty(() => Comment)
                .ObservesProperty(() => InfoSignalVolume)
                .ObservesProperty(() => HasHooverSettingsError);
            // Enabled only while InputEnabled is true; _activity_PropertyChanged re-queries it on
            // every State or ErrorState change.
            SelectFolderCommand = new DelegateCommand(SelectFolder, CanSelectFolder);

            // From here on, state, progress, time-left and log changes on the activity reach the
            // view through this handler.
            _activity.PropertyChanged += _activity_PropertyChanged;
            // Runs after the RegisterProperty calls because it reads HooverModeValue and may write
            // Repetitions through the registered names; in single-step mode this forces
            // Repetitions to "1" at construction.
            SetHooverModeDefaultValues();
            // Overwrites the Country setting with the English name of the machine's current
            // region, so the view opens with the local country filled in rather than the stored
            // value.
            Country = RegionInfo.CurrentRegion.EnglishName;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Only errors that matter for the selected mode count. A Remark error always blocks. A
        /// Repetitions error blocks only in single-step mode. Duration and start-delay errors block
        /// only in the two stage modes. For example, in FixedDuration mode an invalid Repetitions
        /// value does not block Proceed. A null result from GetErrors is treated as no error.
        /// </summary>
        private bool HasHooverSettingsError
            => GetErrors(nameof(Remark)) != null ||
            (HooverModeValue == HooverMode.The20HoovingsAllWeightsTogetherInSingleStepMode && GetErrors(nameof(Repetitions)) != null) ||
            ((HooverModeValue == HooverMode.HooveringStageInSteps || HooverModeValue == HooverMode.ShiftingHooverMotorVoltageStage) &&
            (GetErrors(nameof(DurationInMinutes)) != null || GetErrors(nameof(StartDelayInMinutes)) != null));

        #endregion

        #region Private Methods

        /// <summary>
        /// Event handler for activity state, progress, time left and logs.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names from the activity are mapped to the view-model properties derived
            // from them; other names are ignored.
            switch (e.PropertyName)
            {
                // A state or error change can alter the command availability, the instruction
                // text, input locking, progress visibility and the button label, so all of them
                // are refreshed together.
                case nameof(RdHooverActivity.State):
                case nameof(RdHooverActivity.ErrorState):
                    ProceedCommand.RaiseCanExecuteChanged();
                    SelectFolderCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(InputEnabled));
                    RaisePropertyChanged(nameof(ShowProgressAndLogs));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    break;
                case nameof(RdHooverActivity.ProgressPercent):
                    RaisePropertyChanged(nameof(ProgressPercent));
                    break;
                case nameof(RdHooverActivity.TimeLeft):
                    RaisePropertyChanged(nameof(TimeLeft));
                    break;
                case nameof(RdHooverActivity.HooverLogs):
                    RaisePropertyChanged(nameof(HooverLogs));
                    break;
            }
        }

        /// <summary>
        /// Gives "Start" before a run and "Finish" on the results page; any other state shows
        /// "Next", though CanProceed keeps the command disabled there.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch(_activity.State)
                {
                    case HooverActivityState.SelectSettings:
                        return PRIRONOR.Calralio.Properties.Text.Start;
                    case HooverActivityState.Results:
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
                // An error state always wins over the normal step text, so for example a lost
                // connection shows the reconnect message whatever State the activity is in.
                switch (ErrorState)
                {
                    case ErrorState.NoValidWeight:
                        return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.NoValidWeightError, PRIRONOR.Calralio.Balance.Properties.Text.NoValidWeightInstruction, InstructionCharacter.Error);

                    case ErrorState.InvalidBalanceUnitSetting:
                        return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.InvalidBalanceUnitSettingError, PRIRONOR.Calralio.Balance.Properties.Text.InvalidBalanceUnitSettingInstruction, InstructionCharacter.Error);
                        
                    case ErrorState.UnsupportedDsmUnit:
                        return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.UnsupportedDsmUnitError, PRIRONOR.Calralio.Balance.Properties.Text.UnsupportedDsmUnitInstruction, InstructionCharacter.Error);

                    case ErrorState.InstrumentBusy:
                        return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.InstrumentBusyError, PRIRONOR.Calralio.Balance.Properties.Text.InstrumentBusyInstruction, InstructionCharacter.Error);

                    case ErrorState.NotConnected:
                        return new Instruction(Text.ConnectionLostPlease, InstructionCharacter.Error);
                        
                    default:
                        switch (_activity.State)
                        {
                            case HooverActivityState.SelectSettings:
                                return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.ConfirmHooverSettingsInstruction);

                            case HooverActivityState.SwitchingToServiceMode:
                                return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.SwitchingToServiceModeInstruction);

                            case HooverActivityState.AwaitingModeSwitch:
                                return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.AwaitingModeSwitchInstruction);

                            case HooverActivityState.Measure:
                                // Reading this property changes state: each Measure read compares
                                // the current log count with the last one and may reset
                                // _loopCounter. Null logs give a null count, which also resets it.
                                int? logCount = HooverLogs?.Count();
                                if (!logCount.HasValue || logCount.Value != _lastLogsCounter)
                                {
                                    // New Value for Displaying Text was trown in. Start from 0 for display of next message
                                    _loopCounter = 0;
                                }

                                // The count is stored for the next read, with 0 standing for no
                                // log list.
                                if (HooverLogs != null)
                                {
                                    _lastLogsCounter = HooverLogs.Count();
                                }
                                else
                                {
                                    _lastLogsCounter = 0;
                                }

                                // Only the external-weights mode reflects the latest log message.
                                // Worked example: the log count rises from 3 to 4 with an "up"
                                // message last; the first read resets _loopCounter to 0, and reads
                                // 1 to 10 return "Hoovering without weight" while raising it to
                                // 10. The 11th read returns plain "Hoovering" until another entry
                                // arrives.
                                if (_activity.Settings.HooverModeValue == HooverMode.ExternalWeights)
                                {
                                    // The same branch with a "down" message last shows "Hoovering
                                    // with weight"; both checks guard against null and empty log
                                    // lists before calling Last().
                                    if (HooverLogs != null && HooverLogs.Any() && HooverLogs.Last().LogMessage == Text.HooverMessageExternalWeightsUp && _loopCounter < 10)
                                    {
                                        _loopCounter++;
                                        return new Instruction("Hoovering without weight", "", InstructionCharacter.Inform);
                                    }
                                    else if (HooverLogs != null && HooverLogs.Any() && HooverLogs.Last().LogMessage == Text.HooverMessageExternalWeightsDown && _loopCounter < 10)
                                    {
                                        _loopCounter++;
                                        return new Instruction("Hoovering with weight", "", InstructionCharacter.Inform);
                                    }
                                    else
                                    {
                                        // Reached when the last message is neither weight message,
                                        // the list is empty or null, or ten reads have already
                                        // shown the current message.
                                        return new Instruction("Hoovering");
                                    }
                                }
                                else
                                {
                                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.Hoovering);
                                }

                            // Both the start delay before the external weights and the warm-up
                            // show the same waiting text.
                            case HooverActivityState.StartDelayMinutesToExternalWeight:
                            case HooverActivityState.Warmup:
                                return new Instruction(Text.WaitStartDelayInstruction);

                            case HooverActivityState.InitHoover:
                                return new Instruction("Init");

                            // The counters are cleared in these transitional states so that the
                            // next Measure phase starts counting from zero instead of from an
                            // earlier phase's log count.
                            case HooverActivityState.GoToExternalWeight:
                                _lastLogsCounter = 0;
                                _loopCounter = 0;
                                return new Instruction(Text.Hoovering);

                            case HooverActivityState.PreparingHoover:
                            case HooverActivityState.Finishing:
                            case HooverActivityState.ShiftingHooverMotorVoltage:
                                _lastLogsCounter = 0;
                                _loopCounter = 0;
                                return new Instruction(Text.Hoovering);


                            // The localized finished text is formatted with ":" as its single
                            // argument.
                            case HooverActivityState.Results:
                                return new Instruction(string.Format(Text.HooveringFinishedInstruction, ":"));

                            default:
                                return new Instruction("");
                        }
                }
            }
        }

        /// <summary>
        /// Proceeds with the next step of the Hoover test, or, if the test
        /// has been completed, with the main diagnostics activity.<br/>
        /// If a connection loss is indicated by a <see cref="ConnectorException"/>
        /// during the initialisation of the Hoover test activity,
        /// the <see cref="ConnectionRequiredEvent"/> is raised.
        /// </summary>
        private async void Proceed()
        {
            // Proceed is async void, so no caller can observe its exceptions; every failure is
            // caught and logged here so that none escapes to the dispatcher.
            try
            {
                // Only SelectSettings and Results do anything; in any other state this method
                // returns without action, matching CanProceed.
                if (_activity.State == HooverActivityState.SelectSettings)
                    await _activity.StartAsync();

                else if (_activity.State == HooverActivityState.Results)
                    _activity.Finish();
            }
            catch(ConnectorException e)
            {
                // A connector failure during start or finish publishes ConnectionRequiredEvent so
                // that another part of the program can ask for a connection, then logs it. Other
                // exceptions are only logged.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(e);
            }
            catch(Exception e)
            {
                Logger.Error(e);
            }
        }
        
        /// <summary>
        /// Results needs no validation. In SelectSettings every location, path, comment and
        /// info-signal field must be free of errors, and the mode-dependent checks in
        /// HasHooverSettingsError must also pass.
        /// </summary>
        public bool CanProceed()
            => (_activity.State == HooverActivityState.Results) ||
            (_activity.State == HooverActivityState.SelectSettings && GetErrors(nameof(Room)) == null && GetErrors(nameof(Floor)) == null && GetErrors(nameof(Building)) == null && GetErrors(nameof(City)) == null && GetErrors(nameof(Country)) == null && GetErrors(nameof(Path)) == null && GetErrors(nameof(Floor)) == null && GetErrors(nameof(Comment)) == null && GetErrors(nameof(InfoSignalVolume)) == null && !HasHooverSettingsError);

        public bool CanReset()
            => true;

        /// <summary>
        /// Folder selection follows input locking, so the path cannot change once a run has left
        /// SelectSettings.
        /// </summary>
        public bool CanSelectFolder()
            => InputEnabled;

        /// <summary>
        /// Resets the current Hoover test activity to the initial
        /// select-settings state, abandoning all changes done during
        /// any running test.<br/>
        /// Inform the user before resetting if there are any measurement
        /// results that would be lost.
        /// </summary>
        private void Reset()
        {
            try
            { 
                // With unsaved data the reset waits for a yes or no answer; without it, the reset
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
                            // The activity reset and ResetToModelValues both run only on a
                            // confirmed answer, so answering No leaves the activity and the edited
                            // fields untouched.
                            if (r.Confirmed)
                            {
                                _activity.Reset();
                                ResetToModelValues();
                            }
                        }
                    );
                }
                else
                {
                    _activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Select a folder in the file system for storing of the Hoover
        /// results.
        /// </summary>
        private void SelectFolder()
        {
            // Uses the Windows API Code Pack common dialog in folder-picker mode, with a single
            // selection.
            var dlg = new CommonOpenFileDialog();
            dlg.IsFolderPicker = true;
            dlg.Multiselect = false;
            // The dialog opens at the currently configured result path.
            dlg.InitialDirectory = Path;

            // Only an OK result writes Path. Cancelling keeps the old value, and the Path setter
            // raises the change that re-validates ProceedCommand.
            if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
                Path = dlg.FileName;
        }

        /// <summary>
        /// Applies defaults that depend on the mode. The two stage modes fall through with no
        /// change, and modes not listed keep their current values.
        /// </summary>
        private void SetHooverModeDefaultValues()
        {
            switch (HooverModeValue)
            {
                // Single-step mode gets one repetition, set through the Repetitions setter so the
                // change notifications and the HasHooverSettingsError refresh still happen.
                case HooverMode.The20HoovingsAllWeightsTogetherInSingleStepMode:
                    Repetitions = "1";
                    break;

                case HooverMode.HooveringStageInSteps:
                case HooverMode.ShiftingHooverMotorVoltageStage:
                    break;
            }
        }

        /// <summary>
        /// Converter for the numeric settings registered in the constructor; it is given the text
        /// the user typed.
        /// </summary>
        private int ConvertToInt(string input)
        {
            // The text is passed to HooverSettings.CheckTextLength with bounds 1 and 9 before it
            // is parsed.
            HooverSettings.CheckTextLength(input, 1, 9);
            // int.Parse uses the current culture; non-numeric text throws FormatException and
            // out-of-range text throws OverflowException, and both propagate to the converter's
            // caller. "15" becomes 15.
            return int.Parse(input);
        }
        #endregion

        #region Commands

        public DelegateCommand ProceedCommand { get; }

        public DelegateCommand ResetCommand { get; }

        public DelegateCommand SelectFolderCommand { get; }

        public DelegateCommand OpenSopCommand { get; }
        
        private void OpenSop()
        {
            // A fixed identifier string, not a file path, is handed to the media manager, which
            // decides what document to open.
            _mediaManager.OpenDocument("HooverTestProceduresSOPDocumentNumber");

        }
        #endregion

        #region Properties Proxy

        public string Remark
        {
            get { return GetProperty<string>(nameof(Remark)); }
            set
            {
                // Besides its own change, Remark raises HasHooverSettingsError because a Remark
                // error always blocks Proceed.
                SetProperty(nameof(Remark), value);
                RaisePropertyChanged(nameof(Remark));
                RaisePropertyChanged(nameof(HasHooverSettingsError));
            }
        }

        public string Room
        {
            get { return GetProperty<string>(nameof(Room)); }
            set
            {
                // The plain proxies store the value through SetProperty and then raise their own
                // name. Room, Floor, Building, City, Country, Path, Comment and InfoSignalVolume
                // are observed by ProceedCommand, so these notifications re-run CanProceed.
                SetProperty(nameof(Room), value);
                RaisePropertyChanged(nameof(Room));
            }
        }

        public string Floor
        {
            get { return GetProperty<string>(nameof(Floor)); }
            set
            {
                SetProperty(nameof(Floor), value);
                RaisePropertyChanged(nameof(Floor));
            }
        }

        public string Comment
        {
            get { return GetProperty<string>(nameof(Comment)); }
            set
            {
                SetProperty(nameof(Comment), value);
                RaisePropertyChanged(nameof(Comment));
            }
        }

        public string Building
        {
            get { return GetProperty<string>(nameof(Building)); }
            set
            {
                SetProperty(nameof(Building), value);
                RaisePropertyChanged(nameof(Building));
            }
        }

        public string City
        {
            get { return GetProperty<string>(nameof(City)); }
            set
            {
                SetProperty(nameof(City), value);
                RaisePropertyChanged(nameof(City));
            }
        }

        public string Country
        {
            get { return GetProperty<string>(nameof(Country)); }
            set
            {
                SetProperty(nameof(Country), value);
                RaisePropertyChanged(nameof(Country));
            }
        }

        public string WeightOnPanTime
        {
            get { return GetProperty<string>(nameof(WeightOnPanTime)); }
            set
            {
                // Timing and volume settings are held as text here and turned into int by
                // ConvertToInt when the base class writes them to the settings.
                SetProperty(nameof(WeightOnPanTime), value);
                RaisePropertyChanged(nameof(WeightOnPanTime));
            }
        }

        public string WeightOffPanTime
        {
            get { return GetProperty<string>(nameof(WeightOffPanTime)); }
            set
            {
                SetProperty(nameof(WeightOffPanTime), value);
                RaisePropertyChanged(nameof(WeightOffPanTime));
            }
        }

        public string InfoSignalVolume
        {
            get { return GetProperty<string>(nameof(InfoSignalVolume)); }
            set
            {
                SetProperty(nameof(InfoSignalVolume), value);
                RaisePropertyChanged(nameof(InfoSignalVolume));
            }
        }

        public string DraftShieldOpenDuration
        {
            get { return GetProperty<string>(nameof(DraftShieldOpenDuration)); }
            set
            {
                SetProperty(nameof(DraftShieldOpenDuration), value);
                RaisePropertyChanged(nameof(DraftShieldOpenDuration));
            }
        }

        public string Path
        {
            get { return GetProperty<string>(nameof(Path)); }
            set
            {
                SetProperty(nameof(Path), value);
                RaisePropertyChanged(nameof(Path));
            }
        }

        public string Repetitions
        {
            get { return GetProperty<string>(nameof(Repetitions)); }
            set
            {
                // Repetitions, DurationInMinutes and StartDelayInMinutes each also raise
                // HasHooverSettingsError, because their errors block Proceed in some modes.
                SetProperty(nameof(Repetitions), value);
                RaisePropertyChanged(nameof(Repetitions));
                RaisePropertyChanged(nameof(HasHooverSettingsError));
            }
        }

        public string DurationInMinutes
        {
            get { return GetProperty<string>(nameof(DurationInMinutes)); }
            set
            {
                SetProperty(nameof(DurationInMinutes), value);
                RaisePropertyChanged(nameof(DurationInMinutes));
                RaisePropertyChanged(nameof(HasHooverSettingsError));
            }
        }

        public string WaitTime
        {
            get { return GetProperty<string>(nameof(WaitTime)); }
            set
            {
                SetProperty(nameof(WaitTime), value);
                RaisePropertyChanged(nameof(WaitTime));
            }
        }

        public string StartDelayInMinutes
        {
            get { return GetProperty<string>(nameof(StartDelayInMinutes)); }
            set
            {
                SetProperty(nameof(StartDelayInMinutes), value);
                RaisePropertyChanged(nameof(StartDelayInMinutes));
                RaisePropertyChanged(nameof(HasHooverSettingsError));
            }
        }

        public IList<string> CountryList
            => _activity.Settings.CountryList;

        /// <summary>
        /// ShowWeightOffTime and ShowInternalStartWeight are exact opposites: the internal-weight
        /// mode shows the start weight, and every other mode shows the weight-off time.
        /// </summary>
        public bool ShowWeightOffTime
            => HooverModeValue != HooverMode.InternalWeight;

        public bool ShowInternalStartWeight
            => HooverModeValue == HooverMode.InternalWeight;

        /// <summary>
        /// Covers six modes; ShowRepetitionsInput adds the single-step mode to them, where the
        /// input is shown but defaults to "1".
        /// </summary>
        public bool ShowRepetitionsSettings
            => HooverModeValue == HooverMode.HooveringStageInSteps ||
            HooverModeValue == HooverMode.ShiftingHooverMotorVoltageStage ||
            HooverModeValue == HooverMode.ExternalWeights ||
            HooverModeValue == HooverMode.DraftShieldSteps ||
            HooverModeValue == HooverMode.InternalWeight ||
            HooverModeValue == HooverMode.DialWeights;

        public bool ShowDuration
            => HooverModeValue == HooverMode.FixedDuration;

        public bool ShowDraftShieldOpenTime
            => HooverModeValue == HooverMode.ExternalWeights ||
            HooverModeValue == HooverMode.ShiftingHooverMotorVoltageStage ||
            HooverModeValue == HooverMode.HooveringStageInSteps ||
            HooverModeValue == HooverMode.DraftShieldSteps ||
            HooverModeValue == HooverMode.DialWeights;

        public bool ShowInfoSignalVolume
            => HooverModeValue == HooverMode.ExternalWeights;

        /// <summary>
        /// This is the only flag that includes single-step mode, which is also the only mode where
        /// HasHooverSettingsError checks Repetitions.
        /// </summary>
        public bool ShowRepetitionsInput
            => HooverModeValue == HooverMode.The20HoovingsAllWeightsTogetherInSingleStepMode ||
            HooverModeValue == HooverMode.HooveringStageInSteps ||
            HooverModeValue == HooverMode.ShiftingHooverMotorVoltageStage ||
            HooverModeValue == HooverMode.ExternalWeights ||
            HooverModeValue == HooverMode.DraftShieldSteps ||
            HooverModeValue == HooverMode.InternalWeight ||
            HooverModeValue == HooverMode.DialWeights;

        public bool ShowDialWeights
            => HooverModeValue == HooverMode.DialWeights;

        /// <summary>
        /// Shown only for the steps mode and the external-weights mode.
        /// </summary>
        public bool ShowInternalRepeatabilitySettings
            => HooverModeValue == HooverMode.HooveringStageInSteps ||
            HooverModeValue == HooverMode.ExternalWeights;

        public IList<HooverMode> HooverModeList
            => _activity.Settings.HooverModeList;

        public IList<DoorMode> DoorModeList
            => _activity.Settings.DoorModeList;

        public IList<DialWeights> DialWeightsList
            => _activity.Settings.DialWeightsList;

        public IList<HooverStartWeight> HooverStartWeighList
            => _activity.Settings.HooverStartWeightList;

        public string Name
            => _activity.Name;

        /// <summary>
        /// Read directly from the activity; _activity_PropertyChanged refreshes Instruction when it
        /// changes, because Instruction reads this value first.
        /// </summary>
        public ErrorState ErrorState
            => _activity.ErrorState;

        /// <summary>
        /// Editing is possible only before a run starts; this flag also gates folder selection.
        /// </summary>
        public bool InputEnabled
            => _activity.State == HooverActivityState.SelectSettings;

        public int ProgressPercent
            => _activity.ProgressPercent;

        public TimeSpan TimeLeft
            => _activity.TimeLeft;

        /// <summary>
        /// Progress and logs stay hidden during settings selection and the three setup states, and
        /// appear from the next state onwards.
        /// </summary>
        public bool ShowProgressAndLogs
            => _activity.State != HooverActivityState.SelectSettings &&
            _activity.State != HooverActivityState.InitHoover &&
            _activity.State != HooverActivityState.SwitchingToServiceMode &&
            _activity.State != HooverActivityState.AwaitingModeSwitch;

        public IEnumerable<HooverLog> HooverLogs
            => _activity.HooverLogs;

        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        /// <summary>
        /// Unlike the other proxies, BalanceName raises no extra notification from this class, and
        /// no command observes it.
        /// </summary>
        public string BalanceName
        {
            get { return GetProperty<string>(nameof(BalanceName)); }
            set { SetProperty(nameof(BalanceName), value); }
        }

        /// <summary>
        /// The mode controls which inputs are visible and which errors block Proceed.
        /// </summary>
        public HooverMode HooverModeValue
        {
            get { return GetProperty<HooverMode>(nameof(HooverModeValue)); }
            set
            {
                SetProperty(nameof(HooverModeValue), value);
                // Defaults run right after the mode is stored, so for example switching to
                // single-step mode immediately sets Repetitions to "1".
                SetHooverModeDefaultValues();
                // Every visibility flag and HasHooverSettingsError depend on the mode, so all of
                // them are raised. Switching to FixedDuration, for example, turns ShowDuration on
                // and ShowRepetitionsInput and ShowDraftShieldOpenTime off.
                RaisePropertyChanged(nameof(ShowRepetitionsSettings));
                RaisePropertyChanged(nameof(ShowDuration));
                RaisePropertyChanged(nameof(ShowWeightOffTime));
                RaisePropertyChanged(nameof(ShowInternalStartWeight));
                RaisePropertyChanged(nameof(ShowDraftShieldOpenTime));
                RaisePropertyChanged(nameof(ShowRepetitionsInput));
                RaisePropertyChanged(nameof(ShowInternalRepeatabilitySettings));
                RaisePropertyChanged(nameof(HasHooverSettingsError));
                RaisePropertyChanged(nameof(ShowInfoSignalVolume));
                RaisePropertyChanged(nameof(ShowDialWeights));
            }
        }

        public DoorMode DoorModeValue
        {
            get { return GetProperty<DoorMode>(nameof(DoorModeValue)); }
            set
            {
                SetProperty(nameof(DoorModeValue), value);
                RaisePropertyChanged(nameof(DoorModeValue));
            }
        }

        public DialWeights DialWeightsValue
        {
            get { return GetProperty<DialWeights>(nameof(DialWeightsValue)); }
            set
            {
                SetProperty(nameof(DialWeightsValue), value);
                RaisePropertyChanged(nameof(DialWeightsValue));
            }
        }

        public HooverStartWeight HooverStartWeightValue
        {
            get { return GetProperty<HooverStartWeight>(nameof(HooverStartWeightValue)); }
            set
            {
                SetProperty(nameof(HooverStartWeightValue), value);
                RaisePropertyChanged(nameof(HooverStartWeightValue));
            }
        }

        #endregion
    }
}
