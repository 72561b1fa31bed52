/*
 * Runs a hoover diagnostic on a connected balance as a startable activity, and mirrors the state,
 * progress, time left and logs of an IHooverCore into its own bindable properties. Activation
 * reads the balance's model name, serial number and hoover parameters into the settings. RunAsync
 * then switches the balance to service mode, starts the core and waits on a semaphore until Finish
 * or Reset releases it. Finish is valid only in ReadyToFinish; it ends the activity and completion
 * is raised either by Finish itself or by the run that was waiting.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
    public class HooverActivity : StartableActivity
    {
        private static readonly ILogger Logger = new Logger();
        private readonly IModularBalance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly IHooverCore _hooverCore;

        /// <summary>
        /// Starts at Initialize and is written only through State, so each change is logged and
        /// announced.
        /// </summary>
        HooverActivityState _state = HooverActivityState.Initialize;
        private ErrorState _errorState;

        private readonly IHooverSettings _settings = new HooverSettings();
        /// <summary>
        /// Created for each run and tied to the caller's token, so cancelling the run also stops
        /// the core's execution and the semaphore wait.
        /// </summary>
        private CancellationTokenSource _subTaskCancellationToken;
        /// <summary>
        /// Null except while RunAsync is waiting after the core returns; Finish and Reset release
        /// it so the run can return.
        /// </summary>
        private SemaphoreSlim _semaphore;
        private readonly ICore _core;

        public HooverActivity(IModularBalance balance, IBalanceModeManager balanceModeManager, IHooverCore hooverCore, ICore core)
        {
            if (balance == null) throw new ArgumentNullException(nameof(balance));
            if (balanceModeManager == null) throw new ArgumentNullException(nameof(balanceModeManager));
            if (hooverCore == null) throw new ArgumentNullException(nameof(hooverCore));
            if (core == null) throw new ArgumentNullException(nameof(core));

            _balance = balance;
            _balanceModeManager = balanceModeManager;
            _hooverCore = hooverCore;
            _core = core;
        }

        public HooverActivityState State
        {
            get { return _state; }
            private set
            {
                // Equal values are ignored, so repeated core notifications raise no duplicate
                // change event.
                if (value == _state)
                    return;

                Logger.Debug("Changed State from " + _state + " to " + value);
                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        public override bool HasUnsavedData
        {
            // Modified settings count as unsaved only until the activity is Finished.
            get { return State != HooverActivityState.Finished && Settings.HasModifications; }
        }

        public ErrorState ErrorState
        {
            get { return _errorState; }
            set
            {
                if (value == _errorState)
                    return;

                _errorState = value;
                RaisePropertyChanged(nameof(ErrorState));
            }
        }

        public IHooverSettings Settings
        {
            get { return _settings; }
        }

        public int ProgressPercent
        {
            get { return _hooverCore.ProgressPercent; }
        }

        public TimeSpan TimeLeft
        {
            get { return _hooverCore.TimeLeft; }
        }

        public override string Name
        {
            get { return Properties.Text.HooverActivityTitle; }
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The mode manager reports its progress through the callback: sending the switch
                // command maps to SwitchingMode, and any other state maps to
                // AwaitingApprovedModeSwitch.
                await _balanceModeManager.EnsureModeAsync(BalanceMode.Service, state => State = state == BalanceModeManagerState.SendingModeSwitchCommand ? HooverActivityState.SwitchingMode : HooverActivityState.AwaitingApprovedModeSwitch, cancellationToken);
            }
            catch (Exception ex)
            {
                // Cancellation passes through without an error mark, while any other failure to
                // enter service mode is shown as InstrumentBusy.
                if (!(ex is OperationCanceledException))
                    ErrorState = ErrorState.InstrumentBusy;
                throw;
            }

            // The count is zero, so the wait below blocks until Finish or Reset calls Release.
            _semaphore = new SemaphoreSlim(0);

            try
            {
                using (_subTaskCancellationToken = new CancellationTokenSource())
                {
                    // Cancelling the outer token cancels the sub-source, which aborts both
                    // ExecuteAsync and the semaphore wait; disposing the registration ends this
                    // link when the run leaves.
                    using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
                    {

                        await _hooverCore.ExecuteAsync(Settings, _subTaskCancellationToken.Token);
                        // The core has returned, but the run stays open until the user finishes or
                        // resets.
                        await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
                    }
                }
            }
            catch (InvalidOperationException invalidOperationException)
            {
                // Only InvalidOperationException is mapped to ConnectionError; other exceptions
                // propagate with the error state unchanged.
                ErrorState = ErrorState.ConnectionError;
                throw;
            }
            finally
            {
                // Clearing the field tells a later Finish that no run is waiting, so Finish raises
                // completion itself.
                _semaphore?.Dispose();
                _semaphore = null;
            }

            // Reset releases the wait without changing State, so the run then ends without
            // completing the activity.
            if (State == HooverActivityState.Finished)
                RaiseCompleted();
        }

        public void Finish()
        {
            // The state reaches ReadyToFinish either from the core or through OnDeactivate.
            if (State != HooverActivityState.ReadyToFinish)
                throw new InvalidOperationException();

            State = HooverActivityState.Finished;
            // The local copy keeps the release and the null check below on one instance, even if
            // RunAsync's finally clears the field in the meantime.
            SemaphoreSlim semaphore = _semaphore;
            semaphore?.Release();

            _hooverCore.PropertyChanged = null;            
            // A waiting run raises completion itself once released.
            if (semaphore == null)
                RaiseCompleted();
        }

        public void Reset()
        {
            // Lets the waiting run return while State is left as it is, so RunAsync ends without
            // raising completion.
            _semaphore.Release();
        }

        private void _hooverCore_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Republishes core changes as this activity's own notifications so the view can bind
            // here; a State change is copied into State, and the other changes are raised again
            // under the matching names.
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
                    break;
                case nameof(_hooverCore.HooverLogs):
                    RaisePropertyChanged(nameof(HooverLogs));
                    break;
            }
        }

        public ObservableCollection<HooverLog> HooverLogs
        {
            get
            {
                return _hooverCore.HooverLogs;
            }
        }

        private void NewStateHandler(HooverActivityState hooverActivityState)
        {
            State = hooverActivityState;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Without a connected core, initialization stops with ConnectionRequiredException.
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();
            try
            {
                // Narrows the hoover modes on offer by removing three of them from the settings
                // list.
                _settings.HooverModeList.Remove(HooverMode.ExternalRepeatability);
                _settings.HooverModeList.Remove(HooverMode.Continuous);
                _settings.HooverModeList.Remove(HooverMode.AbaTest);
            }
            catch (Exception ex)
            {
            }

            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _hooverCore.PropertyChanged += _hooverCore_PropertyChanged;

            // Cleared first so the view shows no stale model name while the balance is queried,
            // and State returns to Initialize on every activation.
            Settings.BalanceName = String.Empty;
            State = HooverActivityState.Initialize;

            Settings.BalanceName = await _balance.GetModelNameAsync(cancellationToken);

            Settings.SerialNumber = await _balance.GetSerialNumberAsync(cancellationToken);
            Settings.Tdnr = (await _balance.GetBridgeTdnrAsync(cancellationToken)).ToString();
            var externalFilesPresent = await GetHooverParamsFromBalanceAsync(cancellationToken);

            // With fewer than six parameters the activity ends at once: OnDeactivate moves to
            // ReadyToFinish and Finish completes it.
            if (!externalFilesPresent)
            {
                OnDeactivate();
                return;
            }
            State = HooverActivityState.AwaitingStart;
        }

        protected override void OnDeactivate()
        {
            State = HooverActivityState.ReadyToFinish;
            Finish();
        }

        private async Task<bool> GetHooverParamsFromBalanceAsync(CancellationToken cancellationToken)
        {
            var hooverParams = await _hooverCore.GetHooverParamsFromBalanceAsync(cancellationToken);

            // Index 0 is never read; indices 1 to 5 are required and index 6 is optional.
            if (hooverParams.Count < 6)
            {
                // this signals to the view that the balance responded to get commands, but responded with less than 6 values
                return false;
            }

            // int.Parse uses the current culture and throws on non-numeric text, and that
            // exception propagates out of activation.
            Settings.Frequency = int.Parse(hooverParams[1]);
            Settings.RampLength = int.Parse(hooverParams[2]);
            Settings.RampsToSum = int.Parse(hooverParams[3]);
            Settings.ScaleFactor = int.Parse(hooverParams[4]);
            // The value is inverted: for example, "0.01" parses under the invariant culture to
            // 0.01 and gives 100 samples per second.
            Settings.SamplesPerSecond = 1 / double.Parse(hooverParams[5], CultureInfo.InvariantCulture);

            // assume the most channels, and overwrite if we have new enough firmware
            if (hooverParams.Count < 7)
                Settings.Channels = 7;
            else
                Settings.Channels = int.Parse(hooverParams[6]);

            // True lets activation move on to AwaitingStart.
            return true;
        }
    }
}
