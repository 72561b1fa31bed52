/*
 * Runs a hoover measurement activity against a connected balance and keeps its user settings in a
 * fixed INI file between sessions. Initialization loads the saved settings. Activation reads the
 * balance's name, serial number, weight count and hoover parameters, and trims the mode lists.
 * RunAsync writes the current settings back, hands them to the hoover core, then blocks on a
 * semaphore until Finish or Reset releases it or the token is cancelled. Changes reported by the
 * core are forwarded as property-change notifications, and the core's state becomes this
 * activity's State.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.Diagnostics.Hoover;
using PRIRONOR.Calralio.Balance.Properties;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.Diagnostics.Hoover
{
    public class RdHooverActivity : StartableActivity
    {
        private readonly ICompactBalance _balance;
        private readonly IHooverCore _hooverCore;
        private ErrorState _errorState;
        private CancellationTokenSource _subTaskCancellationToken;
        private SemaphoreSlim _semaphore;
        private readonly ICore _core;
        /// <summary>
        /// This field is static and assigned only in OnInitializeAsync, so the settings helpers
        /// below throw NullReferenceException if no instance has been initialized yet. All
        /// instances share the file opened most recently.
        /// </summary>
        private static IniFile _hooverIniFile;

        private static readonly ILogger Logger = new Logger();
        public override string Name { get { return Text.HooverActivityTitle; } }

        public ErrorState ErrorState
        {
            get => _errorState;

            set
            {
                // Equal values are dropped, so bindings are notified only on a real change.
                if (value == _errorState)
                {
                    return;
                }

                _errorState = value;
                RaisePropertyChanged(nameof(ErrorState));
            }
        }

        public IHooverSettings Settings => _settings;

        public int ProgressPercent => _hooverCore.ProgressPercent;

        public TimeSpan TimeLeft => _hooverCore.TimeLeft;

        public ObservableCollection<HooverLog> HooverLogs => _hooverCore.HooverLogs;

        /// <summary>
        /// Starts as Initializing. Besides the core's state updates, it is set by activation,
        /// Finish and OnDeactivate.
        /// </summary>
        HooverActivityState _state = HooverActivityState.Initializing;
        private readonly IHooverSettings _settings = new HooverSettings();
        private readonly IBuiltInWeights _builtInWeights;

        /// <summary>
        /// Switches the core into RAndDHooverMode at construction, so every later call to it runs
        /// in that mode.
        /// </summary>
        public RdHooverActivity(ICompactBalance balance, IHooverCore hooverCore, ICore core, IBuiltInWeights builtInWeights)
        {
            if (balance == null) throw new ArgumentNullException(nameof(balance));
            if (hooverCore == null) throw new ArgumentNullException(nameof(hooverCore));
            if (core == null) throw new ArgumentNullException(nameof(core));
            _builtInWeights = builtInWeights;
            _balance = balance;
            _hooverCore = hooverCore;
            _hooverCore.RAndDHooverMode = true;
            _core = core;
        }

        public HooverActivityState State
        {
            get => _state;

            private set
            {
                if (value == _state)
                {
                    return;
                }

                // Each real transition is logged with its old and new value before the
                // notification is raised.
                Logger.Debug("Changed State from " + _state + " to " + value);

                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        public override bool HasUnsavedData
        {
            get
            {
                // Unsaved data is reported only while the activity has not ended and the settings
                // object reports modifications.
                return State != HooverActivityState.Ended && Settings.HasModifications;
            }
        }

        /// <summary>
        /// Writes into the assembly-named section of the shared INI file. A null value deletes the
        /// key, as the Win32 write call does.
        /// </summary>
        public static void AddOrUpdateAppSettings(string key, string value)
        {
            _hooverIniFile.Write(key, value);
        }

        public string GetAppSetting(string key)
        {
            // Returns the empty string for a key not yet written, which makes the int.Parse and
            // Enum.Parse calls in OnInitializeAsync throw.
            return _hooverIniFile.Read(key);
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // A new semaphore with count zero is created for each run, so the WaitAsync below
            // blocks until Finish or Reset calls Release through this field.
            _semaphore = new SemaphoreSlim(0);

            try
            {
                // Linking the caller's token to a private source lets cancellation reach both the
                // core execution and the wait. The registration is disposed before the source.
                using (_subTaskCancellationToken = new CancellationTokenSource())
                using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
                {

                    // Persists the current settings on the thread pool before the run starts, so
                    // the next OnInitializeAsync prefills the same values. Enums are stored by
                    // name and read back with Enum.Parse.
                    await Task.Run(() =>
                    {
                        AddOrUpdateAppSettings("Room", _settings.Room);
                        AddOrUpdateAppSettings("Floor", _settings.Floor);
                        AddOrUpdateAppSettings("Building", _settings.Building);
                        AddOrUpdateAppSettings("City", _settings.City);
                        AddOrUpdateAppSettings("Country", _settings.Country);
                        AddOrUpdateAppSettings("Remark", _settings.Remark);
                        AddOrUpdateAppSettings("Comment", _settings.Comment);
                        AddOrUpdateAppSettings("Repetitions", _settings.Repetitions.ToString());
                        AddOrUpdateAppSettings("DraftShieldOpenDuration", _settings.DraftShieldOpenDuration.ToString());
                        AddOrUpdateAppSettings("DurationInMinutes", _settings.DurationInMinutes.ToString());
                        AddOrUpdateAppSettings("StartDelayInMinutes", _settings.StartDelayInMinutes.ToString());
                        AddOrUpdateAppSettings("WeightOffPanTime", _settings.WeightOffPanTime.ToString());
                        AddOrUpdateAppSettings("WeightOnPanTime", _settings.WeightOnPanTime.ToString());
                        AddOrUpdateAppSettings("HooverMode", _settings.HooverModeValue.ToString());
                        AddOrUpdateAppSettings("InfoSignalVolume", _settings.InfoSignalVolume.ToString());
                        AddOrUpdateAppSettings("DoorModeValue", _settings.DoorModeValue.ToString());
                        AddOrUpdateAppSettings("DialWeightsValue", _settings.DialWeightsValue.ToString());
                        AddOrUpdateAppSettings("HooverStartWeightValue", _settings.HooverStartWeightValue.ToString());
                        AddOrUpdateAppSettings("WaitTime", _settings.WaitTime.ToString());
                        AddOrUpdateAppSettings("Path", _settings.Path);
                    }, cancellationToken);

                    await _hooverCore.ExecuteAsync(Settings, _subTaskCancellationToken.Token);

                    // Keeps the run alive after the core returns, until Finish or Reset releases
                    // the semaphore. A cancellation here throws OperationCanceledException past
                    // the catch below, so only the finally block runs.
                    await _semaphore.WaitAsync(_subTaskCancellationToken.Token);

                }
            }
            catch (InvalidOperationException)
            {
                // Records the error for bindings, then rethrows so the caller still sees the
                // failure.
                ErrorState = ErrorState.ReadyForRepetitionTimerExceeded;
                throw;
            }
            finally
            {
                // Clearing the field tells Finish that no run is waiting, so Finish raises
                // completion itself.
                _semaphore?.Dispose();
                _semaphore = null;
            }

            // Completion is raised only when Finish has moved the state to Ended. A release
            // through Reset returns without it.
            if (State == HooverActivityState.Ended)
                RaiseCompleted();
        }

        /// <summary>
        /// Only allowed from Aborting, which OnDeactivate sets just before calling this. Any other
        /// state throws InvalidOperationException. The semaphore is copied to a local first, so the
        /// null test below reflects whether a run was waiting at release time, even if that run
        /// then clears the field.
        /// </summary>
        public void Finish()
        {
            if (State != HooverActivityState.Aborting)
            {
                throw new InvalidOperationException();
            }

            State = HooverActivityState.Ended;
            SemaphoreSlim semaphore = _semaphore;
            semaphore?.Release();
            // Clears the core's PropertyChanged handlers, detaching the forwarder added in
            // OnActivateAsync, so a finished activity stops mirroring the core.
            _hooverCore.PropertyChanged = null;

            // A waiting run raises completion itself once released.
            if (semaphore == null)
                RaiseCompleted();
        }

        public void Reset()
        {
            // Releases the run's wait without ending the activity, so RunAsync returns without
            // raising completion. Outside a run the field is null, and this throws
            // NullReferenceException.
            _semaphore.Release();
        }

        private void _hooverCore_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps core property names to this activity's notifications. A TimeLeft change also
            // re-announces State, and any other name is ignored.
            switch (e.PropertyName)
            {
                case nameof(_hooverCore.State):
                    NewStateHandler(_hooverCore.State);
                    break;
                case nameof(_hooverCore.ProgressPercent):
                    RaisePropertyChanged(nameof(ProgressPercent));
                    break;
                case nameof(_hooverCore.TimeLeft):
                    RaisePropertyChanged(nameof(TimeLeft));
                    RaisePropertyChanged(nameof(State));
                    break;
                case nameof(_hooverCore.HooverLogs):
                    RaisePropertyChanged(nameof(HooverLogs));
                    break;
                  default:
                        break;
            }
        }

        private void NewStateHandler(HooverActivityState hooverActivityState)
        {
            // The core reports its state in the same HooverActivityState type, so it is copied
            // straight into State, which logs and notifies on change.
            State = hooverActivityState;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Initialization is refused unless the balance connection is established.
            if (_core.CoreState != CoreState.ConnectionEstablished)
            {
                throw new PRIRONOR.Calralio.ConnectionRequiredException();
            }

            // Every initialization opens the same fixed file, and creating the IniFile also
            // creates the LARS_III folder if it is missing.
            _hooverIniFile = new IniFile(@"C:\LARS_III\Settings.ini");

            try
            {
                // Keys are read in this order, and the first failing parse stops the rest. For
                // example, on a file without saved settings, Room through Comment become empty
                // strings, int.Parse of the empty Repetitions value throws FormatException, and
                // every later setting keeps its default.
                await Task.Run(() =>
                {
                    //// get prefilled values for remark, comment etc
                    _settings.Room = GetAppSetting("Room");
                    _settings.City = GetAppSetting("City");
                    _settings.Building = GetAppSetting("Building");
                    _settings.Floor = GetAppSetting("Floor");
                    _settings.Country = GetAppSetting("Country");
                    _settings.Remark = GetAppSetting("Remark");
                    _settings.Comment = GetAppSetting("Comment");
                    _settings.Repetitions = int.Parse(GetAppSetting("Repetitions"));
                    _settings.DraftShieldOpenDuration = int.Parse(GetAppSetting("DraftShieldOpenDuration"));
                    _settings.DurationInMinutes = int.Parse(GetAppSetting("DurationInMinutes"));
                    _settings.StartDelayInMinutes = int.Parse(GetAppSetting("StartDelayInMinutes"));
                    _settings.WeightOffPanTime = int.Parse(GetAppSetting("WeightOffPanTime"));
                    _settings.WeightOnPanTime = int.Parse(GetAppSetting("WeightOnPanTime"));
                    _settings.InfoSignalVolume = int.Parse(GetAppSetting("InfoSignalVolume"));
                    _settings.HooverModeValue = (HooverMode)Enum.Parse(typeof(HooverMode), GetAppSetting("HooverMode"));
                    _settings.DoorModeValue = (DoorMode)Enum.Parse(typeof(DoorMode), GetAppSetting("DoorModeValue"));
                    _settings.DialWeightsValue = (DialWeights)Enum.Parse(typeof(DialWeights), GetAppSetting("DialWeightsValue"));
                    _settings.WaitTime = int.Parse(GetAppSetting("WaitTime"));
                    _settings.Path = GetAppSetting("Path");
                    _settings.HooverStartWeightValue = (HooverStartWeight)Enum.Parse(typeof(HooverStartWeight), GetAppSetting("HooverStartWeightValue"));
                }, cancellationToken);
            }
            catch (Exception)
            {
                // Any failure, including cancellation of the read, is swallowed, so initialization
                // still completes with whatever settings were loaded.
                ;
            }
            finally
            {
                // Path is read near the end, so it stays unset whenever an earlier key fails, and
                // the fixed data folder is used instead.
                if (string.IsNullOrEmpty(_settings.Path))
                {
                    _settings.Path = @"C:\LARS_III\Hoover\Data";
                }
            }

            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The handler is subscribed on each activation, and Finish drops it again by clearing
            // the core's handlers.
            _hooverCore.PropertyChanged += _hooverCore_PropertyChanged;
            
            // Cleared first so that a failed model-name read leaves it empty rather than showing
            // the previous balance.
            Settings.BalanceName = string.Empty;

            State = HooverActivityState.Initializing;

            try
            {
                Settings.BalanceName = await _balance.GetModelNameAsync(cancellationToken);
                Settings.SerialNumber = await _balance.GetSerialNumberAsync(cancellationToken);

                //no Time Controller -> Remove Door Mode 2
                const int TIMECONTROLLER_MODE = 2;
                const int COOLDOWNOFFMODE = 5;
                const int COOLDOWNONMODE = 6;
                // Door mode 2 is always removed from the choices, and a saved selection of it
                // falls back to value 0.
                _settings.DoorModeList.Remove( (DoorMode)TIMECONTROLLER_MODE);
                if (_settings.DoorModeValue == (DoorMode)TIMECONTROLLER_MODE)
                {
                    _settings.DoorModeValue = 0;
                }

                var numberOfWeights = await _builtInWeights.GetNumberOfWeights(cancellationToken);

                // With any weight count other than two, hoover modes 2, 5 and 6 are removed, and a
                // selected one falls back to 0.
                if (numberOfWeights != 2)
                {
                    try
                    {
                        _settings.HooverModeList.Remove((HooverMode)COOLDOWNOFFMODE);
                        _settings.HooverModeList.Remove((HooverMode)COOLDOWNONMODE);
                        _settings.HooverModeList.Remove((HooverMode)TIMECONTROLLER_MODE);
                        if (_settings.HooverModeValue == (HooverMode)COOLDOWNOFFMODE
                            || _settings.HooverModeValue == (HooverMode)COOLDOWNONMODE
                            || _settings.HooverModeValue == (HooverMode)TIMECONTROLLER_MODE)
                        {
                            _settings.HooverModeValue = 0;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            // Errors from the balance queries and list edits above are swallowed, so those
            // remaining steps are skipped, but the parameters are still requested here.
            var success = await GetHooverParamsFromBalanceAsync(cancellationToken);

            if (!success)
            {
                // Without usable parameters the activity aborts. OnDeactivate sets Aborting, then
                // Finish moves to Ended and raises completion, since no run holds the semaphore.
                OnDeactivate();
                return;
            }

            // Home is reached only after the parameters are in place.
            State = HooverActivityState.Home;

        }

        protected override void OnDeactivate()
        {
            // Aborting must be set first, because Finish throws in any other state.
            State = HooverActivityState.Aborting;
            Finish();
        }

        private async Task<bool> GetHooverParamsFromBalanceAsync(CancellationToken cancellationToken)
        {
            // Entry 0 is not used. Entries 1 to 4 are integers, entry 5 is a decimal period and
            // the optional entry 6 is the channel count. A parse failure throws out of activation.
            var rangeAndNumberOfWeights = await _hooverCore.GetHooverParamsFromBalanceAsync(cancellationToken);

            // Fallback
            if (rangeAndNumberOfWeights.Count < 6)
            {
                return false;
            }

            Settings.Frequency = int.Parse(rangeAndNumberOfWeights[1]);
            Settings.RampLength = int.Parse(rangeAndNumberOfWeights[2]);
            Settings.RampsToSum = int.Parse(rangeAndNumberOfWeights[3]);
            Settings.ScaleFactor = int.Parse(rangeAndNumberOfWeights[4]);

            // Converts the period into a rate using invariant culture. For example, "0.02" gives 1
            // / 0.02 = 50 samples per second.
            Settings.SamplesPerSecond = 1.0 / double.Parse(rangeAndNumberOfWeights[5], CultureInfo.InvariantCulture);

            if(rangeAndNumberOfWeights.Count < 7)
            {
                // Six entries without a channel count default to seven channels.
                Settings.Channels = 7;
            }
            else
            {
                Settings.Channels = int.Parse(rangeAndNumberOfWeights[6]);
            }

            return true;
        }
    }
}
