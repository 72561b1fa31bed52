/*
 * Binds a hoover test activity to a view. The constructor registers the settings held on the
 * activity's Settings object, and the view then sees them as string or enum properties: integer
 * settings are parsed from text on the way in and formatted with ToString on the way out. Changes
 * on the activity arrive through its PropertyChanged event. The handler turns them into change
 * notifications for the derived state, instruction and progress properties and re-evaluates the
 * Proceed and SelectFolder commands. Proceed starts the test in AwaitingStart and finishes it in
 * ReadyToFinish, and Reset asks for confirmation when unsaved data exists. The Instruction getter
 * picks its text from the error state first and the activity state second, keeping two counters
 * between reads to time the external weight messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Microsoft.WindowsAPICodePack.Dialogs;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
    /// <summary>
    /// Settings are read and written through string-keyed GetProperty and SetProperty calls, and
    /// each key here matches a name passed to RegisterProperty in the constructor, so renaming a
    /// property means changing every copy of that string together.
    /// </summary>
    public class RdHooverActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Members

        /// <summary>
        /// Assigned once in the constructor; state, progress, logs and the option lists are read
        /// from it on every access rather than cached, so a change notification always exposes the
        /// activity's current value.
        /// </summary>
        private RdHooverActivity _activity;
        /// <summary>
        /// Shared by all instances and used only to record exceptions that Proceed and Reset catch
        /// and do not rethrow.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        private readonly IEventNotifier _eventNotifier;
        private readonly IMediaManager _mediaManager;
        /// <summary>
        /// Counts Instruction reads in the Started state of ExternalRepeatability mode since the
        /// log count last changed; it is set back to 0 when the count changes and when the activity
        /// is in GetEaromCommands, SendEaromCommands, Starting or Stopping.
        /// </summary>
        private long _loopCounter;
        /// <summary>
        /// Log count seen on the previous Started-state read of Instruction; a different count on
        /// the next read means a new entry arrived and restarts _loopCounter.
        /// </summary>
        private int _lastLogsCounter;

        #endregion

        #region Properties
        /// <summary>
        /// Raised only by Reset, and only when the activity reports unsaved data; the callback
        /// passed with it receives the user's answer.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        public string BalanceName
        {
            get => GetProperty<string>("BalanceName");
            set => SetProperty("BalanceName", value);
        }

        public string Remark
        {
            get => GetProperty<string>("Remark");
            set
            {
                SetProperty("Remark", value);
                RaisePropertyChanged("Remark");
                // Remark errors count in every mode, so this notification lets ProceedCommand,
                // which observes HasHooverSettingsError, re-evaluate CanProceed after each edit.
                RaisePropertyChanged("HasHooverSettingsError");
            }
        }

        public string Room
        {
            get => GetProperty<string>("Room");
            set
            {
                SetProperty("Room", value);
                // Room is observed directly by ProceedCommand, so this notification re-evaluates
                // CanProceed; Floor, Building, City, Country, Path and Comment work the same way.
                RaisePropertyChanged("Room");
            }
        }

        public string Floor
        {
            get => GetProperty<string>("Floor");
            set
            {
                SetProperty("Floor", value);
                RaisePropertyChanged("Floor");
            }
        }

        public string Comment
        {
            get => GetProperty<string>("Comment");
            set
            {
                SetProperty("Comment", value);
                RaisePropertyChanged("Comment");
            }
        }

        public string Building
        {
            get => GetProperty<string>("Building");
            set
            {
                SetProperty("Building", value);
                RaisePropertyChanged("Building");
            }
        }

        public string City
        {
            get => GetProperty<string>("City");
            set
            {
                SetProperty("City", value);
                RaisePropertyChanged("City");
            }
        }

        public string Country
        {
            get => GetProperty<string>("Country");
            set
            {
                SetProperty("Country", value);
                RaisePropertyChanged("Country");
            }

        }

        /// <summary>
        /// Text form of an integer setting. The constructor routes writes through ConvertToInt and
        /// reads through ToString, so text that int.Parse cannot read makes the write throw.
        /// </summary>
        public string WeightOnPanTime
        {
            get => GetProperty<string>("WeightOnPanTime");
            set
            {
                SetProperty("WeightOnPanTime", value);
                RaisePropertyChanged("WeightOnPanTime");
            }
        }

        public string WaitTime
        {
            get => GetProperty<string>("WaitTime");
            set
            {
                SetProperty("WaitTime", value);
                RaisePropertyChanged("WaitTime");
                // WaitTime errors only count in DialWeights mode, but the flag is refreshed on
                // every edit so a mode switch is not needed to re-check it.
                RaisePropertyChanged("HasHooverSettingsError");
            }
        }

        public string WeightOffPanTime
        {
            get => GetProperty<string>("WeightOffPanTime");
            set
            {
                SetProperty("WeightOffPanTime", value);
                RaisePropertyChanged("WeightOffPanTime");
            }
        }

        public string InfoSignalVolume
        {
            get => GetProperty<string>("InfoSignalVolume");
            set
            {
                SetProperty("InfoSignalVolume", value);
                // InfoSignalVolume is observed by ProceedCommand and checked in CanProceed in
                // every mode, although the field is only shown in ExternalRepeatability.
                RaisePropertyChanged("InfoSignalVolume");
            }
        }

        public string DraftShieldOpenDuration
        {
            get => GetProperty<string>("DraftShieldOpenDuration");
            set
            {
                SetProperty("DraftShieldOpenDuration", value);
                RaisePropertyChanged("DraftShieldOpenDuration");
            }
        }

        public string Path
        {
            get => GetProperty<string>("Path");
            set
            {
                SetProperty("Path", value);
                RaisePropertyChanged("Path");
            }
        }

        public string Repetitions
        {
            get => GetProperty<string>("Repetitions");
            set
            {
                SetProperty("Repetitions", value);
                RaisePropertyChanged("Repetitions");
                // Repetitions is also written by SetHooverModeDefaultValues when the mode becomes
                // Off, and that write goes through this setter, so the error flag is refreshed
                // then too.
                RaisePropertyChanged("HasHooverSettingsError");
            }
        }

        public string DurationInMinutes
        {
            get => GetProperty<string>("DurationInMinutes");
            set
            {
                SetProperty("DurationInMinutes", value);
                RaisePropertyChanged("DurationInMinutes");
                RaisePropertyChanged("HasHooverSettingsError");
            }
        }

        public string StartDelayInMinutes
        {
            get => GetProperty<string>("StartDelayInMinutes");
            set
            {
                SetProperty("StartDelayInMinutes", value);
                RaisePropertyChanged("StartDelayInMinutes");
                // Start delay errors only count in the two internal repeatability modes, as the
                // error flag's rules state.
                RaisePropertyChanged("HasHooverSettingsError");
            }
        }

        /// <summary>
        /// Changing the mode applies its defaults and then notifies each visibility flag that reads
        /// HooverModeValue, plus the error flag; a new mode-dependent flag needs its own
        /// notification here or the view keeps its old value.
        /// </summary>
        public HooverMode HooverModeValue
        {
            get => GetProperty<HooverMode>("HooverModeValue");
            set
            {
                SetProperty("HooverModeValue", value);

                // Runs after SetProperty so the defaults are chosen for the new mode; for example,
                // switching to Off writes Repetitions = "1".
                SetHooverModeDefaultValues();
                RaisePropertyChanged("ShowRepetitionsSettings");
                RaisePropertyChanged("ShowDuration");
                RaisePropertyChanged("ShowWeightOffTime");
                RaisePropertyChanged("ShowInternalStartWeight");
                RaisePropertyChanged("ShowDraftShieldOpenTime");
                RaisePropertyChanged("ShowRepetitionsInput");
                RaisePropertyChanged("ShowInternalRepeatabilitySettings");
                RaisePropertyChanged("HasHooverSettingsError");
                RaisePropertyChanged("ShowInfoSignalVolume");
            }
        }


        public DoorMode DoorModeValue
        {
            get => GetProperty<DoorMode>("DoorModeValue");
            set
            {
                SetProperty("DoorModeValue", value);
                RaisePropertyChanged("DoorModeValue");
            }
        }

        public HooverStartWeight HooverStartWeightValue
        {
            get => GetProperty<HooverStartWeight>("HooverStartWeightValue");
            set
            {
                SetProperty("HooverStartWeightValue", value);
                RaisePropertyChanged("HooverStartWeightValue");
            }
        }

        /// <summary>
        /// Read from the activity's settings on each access, like the other option lists.
        /// </summary>
        public IList<string> CountryList => _activity.Settings.CountryList;

        /// <summary>
        /// These two flags are complements: in AbaTestBlu the internal start weight selector
        /// replaces the weight-off time, and in every other mode the reverse.
        /// </summary>
        public bool ShowWeightOffTime => HooverModeValue != HooverMode.AbaTestBlu;
        public bool ShowInternalStartWeight => HooverModeValue == HooverMode.AbaTestBlu;
        /// <summary>
        /// True for the five repetition-based modes; ShowRepetitionsInput covers the same five plus
        /// Off, where the count defaults to "1".
        /// </summary>
        public bool ShowRepetitionsSettings => HooverModeValue == HooverMode.InternalRepeatability ||
                                               HooverModeValue == HooverMode.InternalRepeatabilityHalfLoad ||
                                               HooverModeValue == HooverMode.ExternalRepeatability ||
                                               HooverModeValue == HooverMode.AbaTest ||
                                               HooverModeValue == HooverMode.AbaTestBlu;
        /// <summary>
        /// Only Continuous runs for a duration, so only it shows the duration field.
        /// </summary>
        public bool ShowDuration => HooverModeValue == HooverMode.Continuous;

        /// <summary>
        /// The same repetition modes as above except AbaTestBlu, which has no draft shield open
        /// time.
        /// </summary>
        public bool ShowDraftShieldOpenTime => HooverModeValue == HooverMode.ExternalRepeatability ||
                                               HooverModeValue == HooverMode.InternalRepeatabilityHalfLoad ||
                                               HooverModeValue == HooverMode.InternalRepeatability ||
                                               HooverModeValue == HooverMode.AbaTest;

        public bool ShowRepetitionsInput => HooverModeValue == HooverMode.Off ||
                                            HooverModeValue == HooverMode.InternalRepeatability ||
                                            HooverModeValue == HooverMode.InternalRepeatabilityHalfLoad ||
                                            HooverModeValue == HooverMode.ExternalRepeatability ||
                                            HooverModeValue == HooverMode.AbaTest ||
                                            HooverModeValue == HooverMode.AbaTestBlu;

        /// <summary>
        /// Only ExternalRepeatability shows the info signal volume, matching the only mode whose
        /// Instruction text follows the external weight log messages.
        /// </summary>
        public bool ShowInfoSignalVolume => HooverModeValue == HooverMode.ExternalRepeatability;
        public bool ShowInternalRepeatabilitySettings => HooverModeValue == HooverMode.InternalRepeatability ||
                                            HooverModeValue == HooverMode.ExternalRepeatability;
        /// <summary>
        /// Settings errors count only for the mode they belong to. Remark is checked in every mode,
        /// Repetitions only in Off, duration only in Continuous, start delay only in the internal
        /// repeatability modes, and WaitTime only in DialWeights. A property is treated as valid when GetErrors
        /// returns null. Because &amp;&amp; binds tighter than ||, each mode check stays paired
        /// with its own error checks.
        /// </summary>
        private bool HasHooverSettingsError => GetErrors("Remark") != null || (HooverMode.Off == HooverModeValue &&
                                               GetErrors("Repetitions") != null) ||
                                               (HooverMode.InternalRepeatability == HooverModeValue ||
                                                HooverMode.InternalRepeatabilityHalfLoad == HooverModeValue)
                                               && GetErrors("StartDelayInMinutes") != null ||
                                               (HooverMode.Continuous == HooverModeValue && GetErrors("DurationInMinutes") != null) ||
                                               (HooverMode.DialWeights == HooverModeValue && GetErrors("WaitTime") != null);

        /// <summary>
        /// These lists come straight from the activity's settings and are not copied here.
        /// </summary>
        public IList<HooverMode> HooverModeList => _activity.Settings.HooverModeList;
        public IList<DoorMode> DoorModeList => _activity.Settings.DoorModeList;
        public IList<HooverStartWeight> HooverStartWeighList => _activity.Settings.HooverStartWeightList;

        public string Name => _activity.Name;

        public ErrorState ErrorState => _activity.ErrorState;

        /// <summary>
        /// Inputs are editable only before the test starts; SelectFolder follows the same rule
        /// through CanSelectFolder.
        /// </summary>
        public bool InputEnabled => (_activity.State == HooverActivityState.AwaitingStart);

        /// <summary>
        /// ProgressPercent and TimeLeft forward the activity's values; the PropertyChanged handler
        /// raises their notifications when the activity reports a change.
        /// </summary>
        public int ProgressPercent => _activity.ProgressPercent;
        public TimeSpan TimeLeft => _activity.TimeLeft;
        /// <summary>
        /// Hidden while the activity is off, initializing, switching mode or waiting for the mode
        /// switch to be approved; any other state, including AwaitingStart and ReadyToFinish, shows
        /// progress and logs.
        /// </summary>
        public bool ShowProgressAndLogs => _activity.State != HooverActivityState.Off &&
                                           _activity.State != HooverActivityState.Initialize &&
                                           _activity.State != HooverActivityState.SwitchingMode &&
                                           _activity.State != HooverActivityState.AwaitingApprovedModeSwitch;

        /// <summary>
        /// Enumerated several times per Instruction read, once for the count and once per
        /// last-message check.
        /// </summary>
        public IEnumerable<HooverLog> HooverLogs => _activity.HooverLogs;

        #endregion
        #region Commands

        /// <summary>
        /// Its CanProceed is re-evaluated when an observed property notifies and when the
        /// activity's State or ErrorState changes.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand ResetCommand { get; }
        public DelegateCommand SelectFolderCommand { get; }
        public DelegateCommand OpenSopCommand { get; }
        #endregion

        #region Constructors
        /// <summary>
        /// Order matters here. Properties are registered before ProceedCommand observes them. The
        /// activity handler is attached only after every command exists, because it calls
        /// RaiseCanExecuteChanged on ProceedCommand and SelectFolderCommand. The last two lines run
        /// through property setters rather than plain field writes.
        /// </summary>
        public RdHooverActivityViewModel(RdHooverActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
        {
            if (activity == null)
                throw new ArgumentNullException(nameof(activity));
            _activity = activity;
            if (eventNotifier == null)
                throw new ArgumentNullException(nameof(eventNotifier));
            _eventNotifier = eventNotifier;
            if(mediaManager == null)
                throw new ArgumentNullException(nameof(mediaManager));

            _mediaManager = mediaManager;
            // CanReset always returns true, so this command is never disabled and needs no
            // CanExecuteChanged calls.
            ResetCommand = new DelegateCommand(Reset, CanReset);

            OpenSopCommand = new DelegateCommand(OpenSop);

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();


            RegisterProperty<string>(_activity.Settings, "BalanceName");
            RegisterProperty<string>(_activity.Settings, "Room");
            RegisterProperty<string>(_activity.Settings, "Floor");
            RegisterProperty<string>(_activity.Settings, "Building");
            RegisterProperty<string>(_activity.Settings, "City");
            RegisterProperty<string>(_activity.Settings, "Country");
            RegisterProperty<string>(_activity.Settings, "Path");
            RegisterProperty<string>(_activity.Settings, "Comment");
            // Integer settings travel as text: a value typed in the view goes through
            // ConvertToInt, and the stored int comes back through ToString. For example, typing
            // "007" stores 7, which then reads back as "7".
            RegisterProperty<int, string>(_activity.Settings, "Repetitions", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, "DurationInMinutes", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, "StartDelayInMinutes", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, "WeightOnPanTime", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, "WeightOffPanTime", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, "DraftShieldOpenDuration", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, "InfoSignalVolume", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<int, string>(_activity.Settings, "WaitTime", i => ConvertToInt(i), i => i.ToString());
            RegisterProperty<HooverMode>(_activity.Settings, "HooverModeValue");
            RegisterProperty<DoorMode>(_activity.Settings, "DoorModeValue");
            RegisterProperty<DoorMode>(_activity.Settings, "DoorModeValue");
            RegisterProperty<HooverStartWeight>(_activity.Settings, "HooverStartWeightValue");
            RegisterProperty<string>(_activity.Settings, "Remark");

            // The observed properties are the same fields CanProceed checks, so any edit to them
            // re-runs CanProceed; state changes are covered separately by the activity handler.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed).
                ObservesProperty(() => Room).
                ObservesProperty(() => Floor).
                ObservesProperty(() => Building).
                ObservesProperty(() => City).
                ObservesProperty(() => Country).
                ObservesProperty(() => Path).
                ObservesProperty(() => Comment).
                ObservesProperty(() => InfoSignalVolume).
                ObservesProperty(() => HasHooverSettingsError);

            SelectFolderCommand = new DelegateCommand(SelectFolder, CanSelectFolder);

            // Attached last, because the handler uses ProceedCommand and SelectFolderCommand,
            // which are only assigned above.
            _activity.PropertyChanged += _activity_PropertyChanged;

            // Applies the defaults for whatever mode HooverModeValue returns at construction,
            // since the mode setter has not run yet; if that mode is Off, Repetitions becomes "1".
            SetHooverModeDefaultValues();
            // Overrides Country with the English name of the machine's current region, e.g.
            // "Germany" for a German region setting, through the setter so its notification is
            // raised.
            Country = RegionInfo.CurrentRegion.EnglishName;
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// State and ErrorState share one branch because Instruction, InputEnabled,
        /// ShowProgressAndLogs, ProceedLabel and both command predicates read one or both of them.
        /// Names not listed are ignored, so a new activity property shown in the view needs its own
        /// case here.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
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

        #endregion
        #region Functions

        /// <summary>
        /// Start in AwaitingStart, Finish in ReadyToFinish, Next in any other state; refreshed by
        /// the handler on each State or ErrorState change.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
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

        /// <summary>
        /// Error states take priority: each of the five listed ErrorState values returns its
        /// sad-face message before the activity state is looked at, and any other value falls
        /// through to the state switch. In the Started state each read updates _lastLogsCounter and
        /// may advance _loopCounter, so how often the view reads this property drives the message
        /// timing.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                switch (ErrorState)
                {
                    case ErrorState.NoValidWeight:
                        return new Instruction(Text.NoValidWeightError, Text.NoValidWeightInstruction,
                            InstructionCharacter.SadFace);
                    case ErrorState.WrongBalanceUnit:
                        return new Instruction(Text.InvalidBalanceUnitSettingError,
                            Text.InvalidBalanceUnitSettingInstruction, InstructionCharacter.SadFace);
                    case ErrorState.WrongDsmUnit:
                        return new Instruction(Text.UnsupportedDsmUnitError, Text.UnsupportedDsmUnitInstruction,
                            InstructionCharacter.SadFace);
                    case ErrorState.InstrumentBusy:
                    {
                        return new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction,
                            InstructionCharacter.SadFace);
                    }
                    case ErrorState.ConnectionError:
                    {
                        return new Instruction(Text.ConnectionLostPlease, InstructionCharacter.SadFace);
                    }
                }

                switch (_activity.State)
                {
                    case HooverActivityState.AwaitingStart:
                        return new Instruction(Text.ConfirmHooverSettingsInstruction);

                    case HooverActivityState.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction);

                    case HooverActivityState.AwaitingApprovedModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);

                    case HooverActivityState.Started:
                        // A change in log count, or no log list at all, restarts the read counter;
                        // for example, going from 3 to 4 entries sets _loopCounter back to 0.
                        if (HooverLogs?.Count() != _lastLogsCounter || HooverLogs == null)
                            _loopCounter = 0;
                        // Stores the count compared on the next read; a missing list is stored as
                        // 0.
                        if (HooverLogs != null)
                            _lastLogsCounter = HooverLogs.Count();
                        else
                            _lastLogsCounter = 0;
                        // The mode is read from the activity's settings directly, not through
                        // HooverModeValue.
                        if (_activity.Settings.HooverModeValue == HooverMode.ExternalRepeatability)
                        {
                            // The detailed text is returned only while the last log still names
                            // the external weights moving and fewer than 10 reads have happened
                            // since the log count changed. For example, after a weights-up entry
                            // the first ten reads return "Hoovering without weight" and the
                            // eleventh falls through to the plain "Hoovering". An empty or missing
                            // log list yields no message and falls through as well.
                            if (HooverLogs?.Select(l => l.LogMessage).LastOrDefault() ==
                                Text.HooverMessageExternalWeightsUp && _loopCounter < 10)
                            {
                                _loopCounter++;
                                return new Instruction("Hoovering without weight", "",
                                    InstructionCharacter.HappyFace);
                            }
                            if (HooverLogs?.Select(l => l.LogMessage).LastOrDefault() ==
                                Text.HooverMessageExternalWeightsDown && _loopCounter < 10)
                            {
                                _loopCounter++;
                                return new Instruction("Hoovering with weight", "",
                                    InstructionCharacter.HappyFace);
                            }
                            // A plain literal, unlike the Text.Hoovering resource returned for the
                            // other modes.
                            return new Instruction("Hoovering");
                        }
                        return new Instruction(Text.Hoovering);
                    // Both delay states share one message, whether the delay is being prepared or
                    // counted down.
                    case HooverActivityState.AwaitStartDelayTime:
                    case HooverActivityState.PrepareAwaitStartDelayTime:
                        return new Instruction(Text.WaitStartDelayInstruction);

                    case HooverActivityState.GetEaromCommands:
                    case HooverActivityState.SendEaromCommands:
                    case HooverActivityState.Starting:
                    case HooverActivityState.Stopping:
                        // Clearing both counters here means the first Started read after starting
                        // compares against a count of zero, so any existing logs restart
                        // _loopCounter.
                        _lastLogsCounter = 0;
                        _loopCounter = 0;
                        return new Instruction(Text.Hoovering);

                    case HooverActivityState.ReadyToFinish:
                        // Formats the finished text with ":" as its only argument.
                        return new Instruction(string.Format(Text.HooveringFinishedInstruction, ":"));
                    default:
                        // Off, Initialize and any other unlisted state show an empty instruction.
                        return new Instruction("");
                }
            }
        }

        /// <summary>
        /// async void because it is a command handler; nothing can await it, so every exception
        /// from StartAsync or Finish has to be caught here.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                // Only AwaitingStart starts the test and only ReadyToFinish finishes it. In every
                // other state the command does nothing, which matches CanProceed.
                if (_activity.State == HooverActivityState.AwaitingStart)
                {
                    await _activity.StartAsync();
                }
                else if (_activity.State == HooverActivityState.ReadyToFinish)
                {
                    _activity.Finish();
                }
            }
            catch (ConnectorException e)
            {
                // A connector failure also publishes ConnectionRequiredEvent before it is logged;
                // any other exception is only logged.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(e);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Finishing is allowed regardless of the inputs. Starting requires state AwaitingStart, no
        /// validation errors on the site, path, comment and volume fields, and no settings error
        /// for the current mode.
        /// </summary>
        public bool CanProceed()
        {
            // GetErrors returning null counts as no error for that field; in ReadyToFinish none of
            // these checks run.
            return _activity.State == HooverActivityState.ReadyToFinish ||
                   (_activity.State == HooverActivityState.AwaitingStart && GetErrors("Room") == null &&
                    GetErrors("Floor") == null && GetErrors("Building") == null && GetErrors("City") == null &&
                    GetErrors("Country") == null && GetErrors("Path") == null && GetErrors("Floor") == null &&
                    GetErrors("Comment") == null && GetErrors("InfoSignalVolume") == null &&
                    !HasHooverSettingsError);
        }

        /// <summary>
        /// Reset stays available in every state, including while a test runs; whether a
        /// confirmation comes first depends only on the activity's HasUnsavedData.
        /// </summary>
        public bool CanReset()
        {
            return true;
        }

        /// <summary>
        /// Ties folder selection to AwaitingStart; the handler raises CanExecuteChanged on every
        /// State or ErrorState change so the button follows.
        /// </summary>
        public bool CanSelectFolder()
        {
            return InputEnabled;
        }

        /// <summary>
        /// Both paths reset the activity first and then call ResetToModelValues, so the view
        /// reloads after the activity has changed. With unsaved data the reset happens only in the
        /// callback and only if the user confirms; a declined dialog leaves the activity and the
        /// view unchanged.
        /// </summary>
        private void Reset()
        {
            try
            {
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.DiscardChanges)
                    {
                        Title = PRIRONOR.Calralio.Properties.Text.CancelConfirmationTitle,
                        Content = PRIRONOR.Calralio.Properties.Text.CancelConfirmationMessage
                    }, r =>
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
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Opens a single-folder picker starting at the current Path; only an OK result replaces
        /// Path, so cancelling keeps the old value. The Path setter raises the notification that
        /// ProceedCommand observes.
        /// </summary>
        private void SelectFolder()
        {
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
        /// Only Off has a default, Repetitions = "1", written through the setter so the error flag
        /// is refreshed; every other mode leaves the fields as they are.
        /// </summary>
        private void SetHooverModeDefaultValues()
        {
            var mode = HooverModeValue;

            switch (mode)
            {
                case HooverMode.Off:
                    Repetitions = "1";
                    break;
            }
        }

        /// <summary>
        /// Runs HooverSettings.CheckTextLength with bounds 1 and 9 before parsing; int.Parse uses
        /// the current culture and throws FormatException for text that is not an integer, such as
        /// "12a".
        /// </summary>
        private int ConvertToInt(string input)
        {
            HooverSettings.CheckTextLength(input, 1, 9);
            return int.Parse(input);
        }

        /// <summary>
        /// Passes a fixed key to the media manager; nothing here checks whether a document opened.
        /// </summary>
        private void OpenSop()
        {
            _mediaManager.OpenDocument("HooverTestProceduresSOPDocumentNumber");
        }

        #endregion
    }
}
