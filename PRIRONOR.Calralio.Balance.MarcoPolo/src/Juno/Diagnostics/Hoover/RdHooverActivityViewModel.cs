/*
 * Connects the hoover diagnostic activity to its view. The settings appear as string properties
 * stored through GetProperty/SetProperty under names registered with _activity.Settings, and
 * numeric ones are converted by ConvertToInt. The view's ProceedCommand runs Proceed, which starts
 * the activity while it is Initializing and finishes it in ConfirmTest. The activity reports back
 * through PropertyChanged, and _activity_PropertyChanged relays that as view-model notifications
 * and command re-queries. Instruction picks the on-screen guidance from ErrorState first and then
 * from the activity state, keeping log counts across reads. Setting HooverModeValue reapplies the
 * mode defaults and refreshes the visibility flags.
 */
using PRIRONOR.Calralio.Balance.Diagnostics.Hoover;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Diagnostics.Hoover
{
    /// <summary>
    /// Display and edit the RdHooverActivity object.
    /// </summary>
    public class RdHooverActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// Static, so it is shared by all instances; it is only written to from the catch blocks of
        /// Proceed and Reset.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Set once in the constructor after a null check; every passthrough property reads it
        /// without further checks.
        /// </summary>
        private RdHooverActivity _activity;
        private readonly IEventNotifier _eventNotifier;
        private readonly IMediaManager _mediaManager;
        /// <summary>
        /// Counts the reads of Instruction that returned a weight warning since the last new hoover
        /// log; once it reaches 10, plain "Hoovering" is shown instead.
        /// </summary>
        private long _loopCounter;
        /// <summary>
        /// Log count seen on the previous read of Instruction; a different count on the next read
        /// means a new log arrived and restarts _loopCounter.
        /// </summary>
        private int _lastLogsCounter;

        /// <summary>
        /// Remark by the user.
        /// </summary>
        public string Remark
        {
            get
            {
                return GetProperty<string>("Remark");
            }
            set 
            {
                // HasHooverSettingsError checks the errors of Remark in every mode, so the flag is
                // announced again after each edit; ProceedCommand observes that flag and
                // re-queries CanProceed.
                SetProperty("Remark", value);
                RaisePropertyChanged("Remark");
                RaisePropertyChanged("HasHooverSettingsError");
            }
        }

        /// <summary>
        /// Room name
        /// </summary>
        public string Room
        {
            get
            {
                return GetProperty<string>("Room");
            }
            set
            {
                SetProperty("Room", value);
                RaisePropertyChanged("Room");
            }
        }

        /// <summary>
        /// Floor name
        /// </summary>
        public string Floor
        {
            get
            {
                return GetProperty<string>("Floor");
            }
            set
            {
                SetProperty("Floor", value);
                RaisePropertyChanged("Floor");
            }
        }

        /// <summary>
        /// Comment
        /// </summary>
        public string Comment
        {
            get
            {
                return GetProperty<string>("Comment");
            }
            set
            {
                SetProperty("Comment", value);
                RaisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Building name
        /// </summary>
        public string Building
        {
            get
            {
                return GetProperty<string>("Building");
            }
            set
            {
                SetProperty("Building", value);
                RaisePropertyChanged("Building");
            }
        }

        /// <summary>
        /// City
        /// </summary>
        public string City
        {
            get
            {
                return GetProperty<string>("City");
            }
            set
            {
                SetProperty("City", value);
                RaisePropertyChanged("City");
            }
        }

        /// <summary>
        /// Country
        /// </summary>
        public string Country
        {
            get
            {
                return GetProperty<string>("Country");
            }
            set
            {
                SetProperty("Country", value);
                RaisePropertyChanged("Country");
            }
        }

        /// <summary>
        /// Time to wait (in seconds) after the weight is on the pan before the measurement starts 
        /// </summary>
        public string WeightOnPanTime
        {
            get
            {
                return GetProperty<string>("WeightOnPanTime");
            }
            set
            {
                // The constructor registers this text against an int setting, so the text goes
                // through ConvertToInt.
                SetProperty("WeightOnPanTime", value);
                RaisePropertyChanged("WeightOnPanTime");
            }
        }

        /// <summary>
        /// Time to wait (in seconds) after the weight is removed from the pan before the next step starts 
        /// </summary>
        public string WeightOffPanTime
        {
            get
            {
                return GetProperty<string>("WeightOffPanTime");
            }
            set
            {
                SetProperty("WeightOffPanTime", value);
                RaisePropertyChanged("WeightOffPanTime");
            }
        }
        
        /// <summary>
        /// Volume (in percent) of the info signals.
        /// </summary>
        public string InfoSignalVolume
        {
            get
            {
                return GetProperty<string>("InfoSignalVolume");
            }
            set
            {
                SetProperty("InfoSignalVolume", value);
                // ProceedCommand observes this property directly and CanProceed checks its errors,
                // so no HasHooverSettingsError notification is needed here.
                RaisePropertyChanged("InfoSignalVolume");
            }
        }

        /// <summary>
        /// Draft shield shift open duration (in seconds).
        /// </summary>
        public string DraftShieldOpenDuration
        {
            get
            {
                return GetProperty<string>("DraftShieldOpenDuration");
            }
            set
            {
                SetProperty("DraftShieldOpenDuration", value);
                RaisePropertyChanged("DraftShieldOpenDuration");
            }
        }

        /// <summary>
        /// The path where files should be saved.
        /// </summary>
        public string Path
        {
            get
            {
                return GetProperty<string>("Path");
            }
            set
            {
                // Also assigned by SelectFolder and by the constructor's default; ProceedCommand
                // observes it.
                SetProperty("Path", value);
                RaisePropertyChanged("Path");
            }
        }

        /// <summary>
        /// Repetitions.
        /// </summary>
        public string Repetitions
        {
            get
            {
                return GetProperty<string>("Repetitions");
            }
            set
            {
                SetProperty("Repetitions", value);
                RaisePropertyChanged("Repetitions");
                // HasHooverSettingsError looks at the errors of Repetitions only in
                // DurationByRepetitions mode.
                RaisePropertyChanged("HasHooverSettingsError");
            }
        }

        /// <summary>
        /// Testing duration.
        /// </summary>
        public string DurationInMinutes
        {
            get
            {
                return GetProperty<string>("DurationInMinutes");
            }
            set
            {
                SetProperty("DurationInMinutes", value);
                RaisePropertyChanged("DurationInMinutes");
                // HasHooverSettingsError looks at DurationInMinutes and StartDelayInMinutes only
                // in RepetitionsByUser mode.
                RaisePropertyChanged("HasHooverSettingsError");
            }
        }

        /// <summary>
        /// Delay in staring the test.
        /// </summary>
        public string StartDelayInMinutes
        {
            get
            {
                return GetProperty<string>("StartDelayInMinutes");
            }
            set
            {
                SetProperty("StartDelayInMinutes", value);
                RaisePropertyChanged("StartDelayInMinutes");
                RaisePropertyChanged("HasHooverSettingsError");
            }
        }

        /// <summary>
        /// List with countries
        /// </summary>
        public IList<string> CountryList
        {
            get
            {
                // Returned straight from the activity settings on each read.
                return _activity.Settings.CountryList;
            }
        }

        /// <summary>
        /// Specifies whether the user input is related to Settings is shown.
        /// </summary>
        public bool ShowRepetitionsSettings
        {
            get
            {
                // True for RepetitionsByUser and DraftShieldOpenTime;
                // ShowInternalRepeatabilitySettings uses the same two modes.
                return (HooverModeValue == HooverMode.RepetitionsByUser || HooverModeValue == HooverMode.DraftShieldOpenTime);
            }
        }

        /// <summary>
        /// Specifies whether the user input is related to Settings is shown.
        /// </summary>
        public bool ShowDuration
        {
            get
            {
                // Only DurationByUser shows the duration input; SetHooverModeDefaultValues has no
                // defaults for that mode.
                return (HooverModeValue == HooverMode.DurationByUser);
            }
        }

        /// <summary>
        /// Specifies whether the user input is related to Draft Shield Open Time Duration is shown.
        /// </summary>
        public bool ShowDraftShieldOpenTime
        {
            get
            {
                return (HooverModeValue == HooverMode.DraftShieldOpenTime);
            }
        }

        /// <summary>
        /// Specifies whether the user input is related to Settings is shown.
        /// </summary>
        public bool ShowRepetitionsInput
        {
            get
            {
                // Covers every listed mode except DurationByUser; for example,
                // DurationByRepetitions shows the repetitions input but not the repetitions
                // settings.
                return (HooverModeValue == HooverMode.DurationByRepetitions || HooverModeValue == HooverMode.RepetitionsByUser || HooverModeValue == HooverMode.DraftShieldOpenTime);
            }
        }

        /// <summary>
        /// Specifies whether the user input is related to Settings is shown.
        /// </summary>
        public bool ShowInternalRepeatabilitySettings
        {
            get
            {
                return (HooverModeValue == HooverMode.RepetitionsByUser || HooverModeValue == HooverMode.DraftShieldOpenTime);
            }
        }

        /// <summary>
        /// List with hoover modes
        /// </summary>
        public IList<HooverMode> HooverModeList
        {
            get
            {
                return _activity.Settings.HooverModeList;
            }
        }

        /// <summary>
        /// Name of the activity.
        /// </summary>
        public string Name
        {
            get
            {
                return _activity.Name;
            }
        }

        /// <summary>
        /// Enum with possible errors.
        /// </summary>
        public ErrorState ErrorState
        {
            get
            {
                // Re-announced from _activity_PropertyChanged when the activity raises
                // "ErrorState", together with Instruction.
                return _activity.ErrorState;
            }
        }

        /// <summary>
        /// Whether input is possible or not.
        /// </summary>
        public bool InputEnabled
        {
            get
            {
                // Input is possible only before the test starts; CanSelectFolder uses this same
                // value.
                return _activity.State == HooverActivityState.Initializing;
            }
        }

        /// <summary>
        /// Name of the balance.
        /// </summary>
        public string BalanceName
        {
            get
            {
                return GetProperty<string>("BalanceName");
            }
            set
            {
                SetProperty("BalanceName", value);
            }
        }

        /// <summary>
        /// Hoover mode
        /// </summary>
        public HooverMode HooverModeValue
        {
            get
            {
                return GetProperty<HooverMode>("HooverModeValue");
            }
            set
            {
                // The mode is stored first because SetHooverModeDefaultValues reads
                // HooverModeValue to choose its defaults; the flags are raised last so the view
                // sees the new mode and defaults together.
                SetProperty("HooverModeValue", value);
                SetHooverModeDefaultValues();
                RaisePropertyChanged("ShowRepetitionsSettings");
                RaisePropertyChanged("ShowDuration");
                RaisePropertyChanged("ShowDraftShieldOpenTime");
                RaisePropertyChanged("ShowRepetitionsInput");
                RaisePropertyChanged("ShowInternalRepeatabilitySettings");
                RaisePropertyChanged("HasHooverSettingsError");
            }
        }

        private bool HasHooverSettingsError
        {
            get
            {
                // A non-null GetErrors result counts as an error. Remark errors block in any mode.
                // For example, in RepetitionsByUser an invalid DurationInMinutes makes this true,
                // while an invalid Repetitions does not.
                return (GetErrors("Remark") != null ||
                                (HooverModeValue == HooverMode.RepetitionsByUser && (GetErrors("DurationInMinutes") != null || GetErrors("StartDelayInMinutes") != null)) ||
                                (HooverModeValue == HooverMode.DurationByRepetitions && GetErrors("Repetitions") != null));
            }
        }

        /// <summary>
        /// Proceeds with activity.
        /// </summary>
        public DelegateCommand ProceedCommand
        {
            // Assigned once in the constructor.
            get;
            private set;
        }

        /// <summary>
        /// Resets the values in the view to the default values from the model.
        /// </summary>
        public DelegateCommand ResetCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Opens windows explorer to select a folder.
        /// </summary>
        public DelegateCommand SelectFolderCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Opens the file explorer and navigates to the appropriate SOP
        /// </summary>
        public DelegateCommand OpenSopCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get possible message for the user to do.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                // A listed error state takes priority over the activity state; each one pairs an
                // error text with an instruction text as information.
                switch (ErrorState)
                {
                    case ErrorState.NoWeightError:
                        return new Instruction(Calralio.Balance.Properties.Text.NoValidWeightError, Calralio.Balance.Properties.Text.NoValidWeightInstruction, InstructionCharacter.Information);
                    case ErrorState.InvalidBalanceUnitSetting:
                        return new Instruction(Calralio.Balance.Properties.Text.InvalidBalanceUnitSettingError, Calralio.Balance.Properties.Text.InvalidBalanceUnitSettingInstruction, InstructionCharacter.Information);
                    case ErrorState.UnsupportedDsmUnit:
                        return new Instruction(Calralio.Balance.Properties.Text.UnsupportedDsmUnitError, Calralio.Balance.Properties.Text.UnsupportedDsmUnitInstruction, InstructionCharacter.Information);
                    case ErrorState.InstrumentBusy:
                        return new Instruction(Calralio.Balance.Properties.Text.InstrumentBusyError, Calralio.Balance.Properties.Text.InstrumentBusyInstruction, InstructionCharacter.Information);
                    case ErrorState.ConnectionLost:
                        // Connection loss uses the constructor with one text and a character.
                        return new Instruction(Calralio.Balance.Properties.Text.ConnectionLostPlease, InstructionCharacter.Information);
                    default:
                        // With no listed error, the guidance follows the activity state.
                        switch (_activity.State)
                        {
                            case HooverActivityState.Initializing:
                                return new Instruction(Calralio.Balance.Properties.Text.ConfirmHooverSettingsInstruction);
                            case HooverActivityState.SwitchToServiceMode:
                                return new Instruction(Calralio.Balance.Properties.Text.SwitchingToServiceModeInstruction);
                            case HooverActivityState.WaitForServiceMode:
                                return new Instruction(Calralio.Balance.Properties.Text.AwaitingModeSwitchInstruction);
                            case HooverActivityState.RdHooverTest:
                                IEnumerable<HooverLog> enumerable = HooverLogs;
                                // A null log collection gives a null count, which always counts as
                                // a new log below.
                                int? currentCounter = (enumerable == null) ? (int?)null : enumerable.Count();

                                // Example: the previous read saw 3 logs and this one sees 4, so 4
                                // != 3 and _loopCounter restarts at 0.
                                if (currentCounter != _lastLogsCounter || currentCounter == null)
                                {
                                    // New hoover log received, reset the loop counter
                                    _loopCounter = 0;
                                }

                                // The count is stored for the next read, with 0 when there are no
                                // logs.
                                _lastLogsCounter = (HooverLogs != null) ? HooverLogs.Count() : 0;

                                // The mode is read from the activity settings here, not from
                                // HooverModeValue.
                                if (_activity.Settings.HooverModeValue == HooverMode.DraftShieldOpenTime)
                                {
                                    // Null when there are no logs or the last log has no message;
                                    // null then matches neither weight message below.
                                    var hooverLogMessage = HooverLogs?.LastOrDefault()?.LogMessage;

                                    // Example: the last log says the external weights went up. The
                                    // next 10 reads return this warning, and _loopCounter goes 1
                                    // through 10. The 11th read falls through to "Hoovering" until
                                    // a new log restarts the count.
                                    if (hooverLogMessage == Calralio.Balance.Properties.Text.HooverMessageExternalWeightsUp && _loopCounter < 10)
                                    {
                                        _loopCounter++;
                                        return new Instruction("Hoovering without weight", string.Empty, InstructionCharacter.Warning);
                                    }

                                    if (hooverLogMessage == Calralio.Balance.Properties.Text.HooverMessageExternalWeightsDown && _loopCounter < 10)
                                    {
                                        _loopCounter++;
                                        return new Instruction("Hoovering with weight", string.Empty, InstructionCharacter.Warning);
                                    }

                                    // Literal text, whereas the other test modes get the resource
                                    // text below.
                                    return new Instruction("Hoovering");
                                }

                                return new Instruction(Calralio.Balance.Properties.Text.Hoovering);

                            case HooverActivityState.SwitchToUserMode:
                            case HooverActivityState.WaitForUserMode:
                            case HooverActivityState.CalculateHooverResult:
                            case HooverActivityState.SwitchBackToUserMode:
                                // Clearing both counters here means the weight warnings start from
                                // zero if a test runs again.
                                _lastLogsCounter = 0;
                                _loopCounter = 0;

                                return new Instruction(Calralio.Balance.Properties.Text.Hoovering);

                            case HooverActivityState.ConfirmTest:
                                // The resource text is formatted with ":" as its single argument.
                                return new Instruction(string.Format(Calralio.Balance.Properties.Text.HooveringFinishedInstruction, ":"));

                            default:
                                // Any other state, such as Stopped, gets an empty instruction.
                                return new Instruction(string.Empty);
                        }
                }
            }
        }

        /// <summary>
        /// Reached progress percent.
        /// </summary>
        public int ProgressPercent
        {
            get
            {
                return _activity.ProgressPercent;
            }
        }

        /// <summary>
        /// Estimated time remaining.
        /// </summary>
        public TimeSpan TimeLeft
        {
            get
            {
                return _activity.TimeLeft;
            }
        }

        /// <summary>
        /// Specifies whether the progress and the logs are shown.
        /// </summary>
        public bool ShowProgressAndLogs
        {
            get
            {
                // Progress and logs stay hidden while stopped, while settings are being entered,
                // and during the switch to service mode; every later state shows them.
                return _activity.State != HooverActivityState.Stopped && _activity.State != HooverActivityState.Initializing && _activity.State != HooverActivityState.SwitchToServiceMode && _activity.State != HooverActivityState.WaitForServiceMode;
            }
        }
        
        /// <summary>
        /// Logs of the hoover test.
        /// </summary>
        public IEnumerable<HooverLog> HooverLogs
        {
            get
            {
                return _activity.HooverLogs;
            }
        }

        /// <summary>
        /// Asks the confirmation to reset the values.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest
        {
            // Raised by Reset only when the activity has unsaved data; the view answers through
            // the callback passed there.
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RdHooverActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">RDHooverActivity object containing all relevant business logic.</param>
        /// <param name="eventNotifier">EventNotifier object for publish/subscribe of events.</param>
        /// <param name="mediaManager">MediaManager object for the playback of multimedia files.</param>
        /// <exception cref="Exception">System.ArgumentNullException: rdHooverActivity or eventNotifier or mediaManager is null.</exception>
        public RdHooverActivityViewModel(
            RdHooverActivity activity, 
            IEventNotifier eventNotifier, 
            IMediaManager mediaManager)
        {
            // Initialize values
            if (activity == null)
            {
                // The arguments are checked before any field is assigned, so a null argument
                // leaves no half-initialized object.
                throw new ArgumentNullException("activity");
            }

            if (eventNotifier == null)
            {
                throw new ArgumentNullException("eventNotifier");
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }

            _activity = activity;
            _eventNotifier = eventNotifier;
            _mediaManager = mediaManager;

            // CanReset is always true, so this command observes nothing.
            ResetCommand = new DelegateCommand(Reset, CanReset);
            // Has no can-execute check; it always opens the procedure document.
            OpenSopCommand = new DelegateCommand(OpenSop);

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();

            // Register properties
            RegisterProperty<string>(_activity.Settings, "BalanceName");
            // Each name is tied to the property of the same name on the settings object; the
            // getters and setters above use these names.
            RegisterProperty<string>(_activity.Settings, "Room");
            RegisterProperty<string>(_activity.Settings, "Floor");
            RegisterProperty<string>(_activity.Settings, "Building");
            RegisterProperty<string>(_activity.Settings, "City");
            RegisterProperty<string>(_activity.Settings, "Country");
            RegisterProperty<string>(_activity.Settings, "Path");
            RegisterProperty<string>(_activity.Settings, "Comment");
            // The two lambdas convert between the text shown and the int setting: ConvertToInt
            // from text to int, ToString from int to text. For example, "15" becomes 15 and 15
            // becomes "15".
            RegisterProperty<int, string>(_activity.Settings, "Repetitions", i => ConvertToInt(i), i => i.ToString());            
            RegisterProperty<int, string>(_activity.Settings, "DurationInMinutes", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, "StartDelayInMinutes", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, "WeightOnPanTime", i => ConvertToInt(i), i => i.ToString());            
            RegisterProperty<int, string>(_activity.Settings, "WeightOffPanTime", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, "DraftShieldOpenDuration", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, "InfoSignalVolume", i => ConvertToInt(i), i => i.ToString());
            // The mode is registered with its own type, so it needs no conversion.
            RegisterProperty<HooverMode>(_activity.Settings, "HooverModeValue");
            RegisterProperty<string>(_activity.Settings, "Remark");

            // Edits to Repetitions, DurationInMinutes, StartDelayInMinutes and Remark reach this
            // command through HasHooverSettingsError, which their setters raise. State changes
            // reach it through _activity_PropertyChanged.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed).ObservesProperty(() => Room).ObservesProperty(() => Floor).ObservesProperty(() => Building).
                ObservesProperty(() => City).ObservesProperty(() => Country).ObservesProperty(() => Path).ObservesProperty(() => Comment).
                ObservesProperty(() => InfoSignalVolume).ObservesProperty(() => HasHooverSettingsError);

            // Enabled only while input is enabled; it is re-queried on State and ErrorState
            // changes.
            SelectFolderCommand = new DelegateCommand(SelectFolder, CanSelectFolder);

            // The relay to the view depends on this subscription; without it, progress, logs and
            // state changes would not reach the view.
            _activity.PropertyChanged += _activity_PropertyChanged;
            
            // Runs after the commands exist because each of these setters raises notifications
            // that ProceedCommand observes.
            Path = @"C:\LARS_III\Hoover\Data";
            // Applies the defaults for whatever mode the settings hold at construction, because
            // the HooverModeValue setter has not run yet.
            SetHooverModeDefaultValues();
            // The English name of the machine's current region, for example "Germany" for a German
            // region setting.
            Country = RegionInfo.CurrentRegion.EnglishName;
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // State and ErrorState get the same handling: both commands are re-queried, and every
            // property derived from state or error is announced again.
            switch (e.PropertyName)
            {
                case "State":
                    ProceedCommand.RaiseCanExecuteChanged();
                    SelectFolderCommand.RaiseCanExecuteChanged();

                    RaisePropertyChanged("Instruction");
                    RaisePropertyChanged("InputEnabled");
                    RaisePropertyChanged("ShowProgressAndLogs");
                    RaisePropertyChanged("ProceedLabel");
                    break;
                case "ErrorState":
                    ProceedCommand.RaiseCanExecuteChanged();
                    SelectFolderCommand.RaiseCanExecuteChanged();

                    RaisePropertyChanged("Instruction");
                    RaisePropertyChanged("InputEnabled");
                    RaisePropertyChanged("ShowProgressAndLogs");
                    RaisePropertyChanged("ProceedLabel");
                    break;
                case "ProgressPercent":
                    RaisePropertyChanged("ProgressPercent");
                    break;
                case "TimeLeft":
                    RaisePropertyChanged("TimeLeft");
                    break;
                case "HooverLogs":
                    // Instruction is not announced here, so the log-based warnings appear only
                    // when Instruction is next read.
                    RaisePropertyChanged("HooverLogs");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Get the label for the forward button.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                // Start before the test, Finish at confirmation, and Next in every other state.
                switch (_activity.State)
                {
                    case HooverActivityState.Initializing:
                        return Text.Start;
                    case HooverActivityState.ConfirmTest:
                        return Text.Finish;
                    default:
                        return Text.Next;
                }
            }
        }

        /// <summary>
        /// Because this is async void, every exception is caught here; an exception escaping this
        /// method could not be observed by the caller. In states other than Initializing and
        /// ConfirmTest it does nothing.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                if (_activity.State == HooverActivityState.Initializing)
                {
                    await _activity.StartAsync();
                }
                else if (_activity.State == HooverActivityState.ConfirmTest)
                {
                    _activity.Finish();
                }
            }
            catch (ConnectorException ex)
            {
                // A connector failure also publishes ConnectionRequiredEvent before logging; any
                // other exception is only logged.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Checks whether it is possible to proceed or not.
        /// </summary>
        /// <returns>True, whether it is possible to proceed, false otherwise.</returns>
        public bool CanProceed()
        {
            // Confirmation can always proceed. Initializing needs every checked field to be free
            // of errors and HasHooverSettingsError to be false. All other states block.
            switch (_activity.State)
            {
                case HooverActivityState.ConfirmTest:
                    return true;
                case HooverActivityState.Initializing:
                    bool noErrors = GetErrors("Room") == null && GetErrors("Floor") == null && GetErrors("Building") == null && GetErrors("City") == null &&
                        GetErrors("Country") == null && GetErrors("Path") == null && GetErrors("Floor") == null && GetErrors("Comment") == null &&
                        GetErrors("InfoSignalVolume") == null && !HasHooverSettingsError;

                    return noErrors;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks whether it is possible to reset the view or not.
        /// </summary>
        /// <returns>Always true.</returns>
        public bool CanReset()
        {
            // Because reset is always allowed, the confirmation in Reset is the only guard.
            return true;
        }

        /// <summary>
        /// Specifies whether the Select folder button should be enabled.
        /// </summary>
        /// <returns>True if the button should be enabled, false otherwise.</returns>
        public bool CanSelectFolder()
        {
            // Follows InputEnabled, so the folder can be changed only while the activity is
            // Initializing.
            return InputEnabled;
        }

        /// <summary>
        /// Trigger the confirmation request to ask if the procedure should be resetted if there are enteres values.
        /// </summary>
        private void Reset()
        {
            try
            {
                // With unsaved data, the reset runs only after the user confirms yes; otherwise it
                // runs at once. In both paths the activity is reset before ResetToModelValues.
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(
                        new Confirmation(Confirmation.ConfirmationMode.YesNo) { Title = Text.CancelConfirmationTitle, Content = Text.CancelConfirmationMessage },
                        r =>
                        {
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
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Opens windows explorer to select a folder.
        /// </summary>
        private void SelectFolder()
        {
            // A single-folder picker that opens at the current Path; cancelling leaves Path
            // unchanged.
            var dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            dialog.Multiselect = false;
            
            dialog.InitialDirectory = Path;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                Path = dialog.FileName;
            }
        }

        /// <summary>
        /// Set the default values depending on the hoover mode.
        /// </summary>
        private void SetHooverModeDefaultValues()
        {
            // DurationByRepetitions gets Repetitions "1"; RepetitionsByUser gets a duration of
            // "20" and a start delay of "0"; other modes keep their values. These setters announce
            // HasHooverSettingsError again.
            switch(HooverModeValue)
            {
                case HooverMode.DurationByRepetitions:
                    Repetitions = "1";
                    break;
                case HooverMode.RepetitionsByUser:
                    DurationInMinutes = "20";
                    StartDelayInMinutes = "0";
                    break;
            }
        }

        private int ConvertToInt(string input)
        {
            // Called with bounds 1 and 9. A 9-character numeral is at most 999,999,999, which is
            // below int.MaxValue of 2,147,483,647.
            HooverSettings.CheckTextLength(input, 1, 9);
                             
            // int.Parse throws for non-numeric text such as "abc".
            return int.Parse(input);
        }


        private void OpenSop()
        {
            // Passes a fixed key string to the media manager, which opens the document.
            _mediaManager.OpenDocument("HooverTestProceduresSOPDocumentNumber");

        }
    }
}
