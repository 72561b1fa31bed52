/*
 * Runs a diagnostic job on a connected balance and exposes its state and progress. On activation
 * it copies the balance's model name, serial number and numeric job parameters into the settings,
 * and subscribes to the core's change notifications. RunAsync switches the balance to calibration
 * mode, executes the core job, then waits on a semaphore until Finish or Reset releases it. Finish
 * is accepted only in the Finished state: it sets Stopped, releases a waiting run and detaches
 * from the core, raising completion itself when no run is waiting.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Diagnostics.Hoover;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Diagnostics.Hoover
{
    public class HooverActivity : StartableActivity
    {
        private static readonly ILogger Logger = new Logger();
        private readonly ICompactBalance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly IHooverCore _hooverCore;
        /// <summary>
        /// The setter logs the change and raises a notification only when the value actually
        /// differs.
        /// </summary>
        private HooverActivityState _state = HooverActivityState.Idle;
        private readonly IHooverSettings _settings = new HooverSettings();
        private ErrorState _errorState;
        /// <summary>
        /// Created per run and linked to the run's token, so outer cancellation stops both the core
        /// job and the semaphore wait.
        /// </summary>
        private CancellationTokenSource _subTaskCancellationToken;
        /// <summary>
        /// Starts with a count of zero, so WaitAsync blocks until it is released; it is null
        /// outside a run, which Finish uses to decide who raises completion.
        /// </summary>
        private SemaphoreSlim _semaphore;
        private readonly ICore _core;

        public override string Name => Calralio.Balance.Properties.Text.HooverActivityTitle;

        public HooverActivityState State
        {
            get => _state;
            private set
            {
                if (value == _state) return;
                Logger.Debug($"Changed State from {_state} to {value}");
                _state = value;
                RaisePropertyChanged();
            }
        }

        public ErrorState ErrorState
        {
            get => _errorState;
            set
            {
                if (value == _errorState) return;
                _errorState = value;
                RaisePropertyChanged();
            }
        }

        public IHooverSettings Settings => _settings;

        public int ProgressPercent => _hooverCore.ProgressPercent;

        public TimeSpan TimeLeft => _hooverCore.TimeLeft;

        public System.Collections.ObjectModel.ObservableCollection<HooverLog> HooverLogs => _hooverCore.HooverLogs;

        public override bool HasUnsavedData => State != HooverActivityState.Stopped && Settings.HasModifications;

        public HooverActivity(ICompactBalance balance, IBalanceModeManager balanceModeManager, IHooverCore hooverCore, ICore core)
        {
            if (balance == null)
                throw new ArgumentNullException(nameof(balance));

            if (balanceModeManager == null)
                throw new ArgumentNullException(nameof(balanceModeManager));

            if (hooverCore == null)
                throw new ArgumentNullException(nameof(hooverCore));

            if (core == null)
                throw new ArgumentNullException(nameof(core));

            _balance = balance;
            _balanceModeManager = balanceModeManager;
            _hooverCore = hooverCore;
            _core = core;
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            try
            {
                await _balanceModeManager.EnsureModeAsync(BalanceMode.Calibration, state =>
                {
                    // The mode manager's Success state maps to Starting; every other progress
                    // state shows as SwitchingMode.
                    State = state == BalanceModeManagerState.Success ? HooverActivityState.Starting : HooverActivityState.SwitchingMode;
                },
                cancellationToken).ConfigureAwait(true);
            }
            catch (Exception e)
            {
                // Cancellation is rethrown without setting an error; any other failure records
                // FailedSwitchingMode first.
                if (!(e is OperationCanceledException))
                {
                    ErrorState = ErrorState.FailedSwitchingMode;
                }

                throw;
            }

            _semaphore = new SemaphoreSlim(0);

            try
            {
                using (_subTaskCancellationToken = new CancellationTokenSource())
                using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
                {
                    await _hooverCore.ExecuteAsync(Settings, _subTaskCancellationToken.Token).ConfigureAwait(true);

                    // wait until user can see the hoover logs on the next page
                    await _semaphore.WaitAsync(_subTaskCancellationToken.Token).ConfigureAwait(true);
                }
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from the core job or the wait is reported as a lock
                // conflict and rethrown.
                ErrorState = ErrorState.AlreadyRunningCouldNotAcquireLock;
                throw;
            }
            finally
            {
                // Runs on every outcome, so a later Finish finds null and raises completion
                // itself.
                _semaphore?.Dispose();
                _semaphore = null;
            }

            // Completion is raised here only if Finish has moved the state to Stopped; after a
            // Reset release in any other state the run ends silently.
            if (State == HooverActivityState.Stopped)
            {
                RaiseCompleted();
            }
        }

        public void Finish()
        {
            // Calling Finish twice throws, because the first call leaves the state at Stopped.
            if (State != HooverActivityState.Finished)
            {
                throw new InvalidOperationException();
            }

            State = HooverActivityState.Stopped;
            // The field is read once so the release and the completion check below use the same
            // reference.
            SemaphoreSlim semaphore = _semaphore;
            semaphore?.Release();

            // Detaches all handlers from the core, so further core updates no longer reach this
            // activity.
            _hooverCore.PropertyChanged = null;

            // A waiting run raises completion itself once released.
            if (semaphore == null)
                RaiseCompleted();
        }

        public void Reset()
        {
            // Releases a waiting run without changing State; it needs a run in progress, because
            // _semaphore is null otherwise.
            _semaphore.Release();
        }

        private void _hooverCore_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The core's State is copied into this State; progress, time and log changes are
            // re-raised under the same names, and other names are ignored.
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

        private void NewStateHandler(HooverActivityState hooverActivityState)
        {
            State = hooverActivityState;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The activity can start only when the core is in MainActivity; otherwise it throws
            // ConnectionRequiredException.
            if (_core.CoreState != CoreState.MainActivity)
            {
                throw new ConnectionRequiredException();
            }

            try
            {
                // Stop and Moisture are not offered as modes here; any exception from the removal
                // is swallowed so initialization goes on.
                _settings.HooverModeList.Remove(HooverMode.Stop);
                _settings.HooverModeList.Remove(HooverMode.Moisture);
            }
            catch (Exception)
            {
            }

            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // A handler is added on each activation; only Finish removes it, by clearing the
            // core's delegate.
            _hooverCore.PropertyChanged += _hooverCore_PropertyChanged;

            // The name stays blank and the state Idle while the reads below are running.
            Settings.BalanceName = string.Empty;
            State = HooverActivityState.Idle;

            Settings.BalanceName = await _balance.GetModelNameAsync(cancellationToken).ConfigureAwait(true);
            Settings.SerialNumber = await _balance.GetSerialNumberAsync(cancellationToken).ConfigureAwait(true);
            Settings.Tdnr = (await _balance.GetTdnrAsync(cancellationToken).ConfigureAwait(true)).ToString();

            bool success = await GetHooverParamsFromBalanceAsync(cancellationToken);

            if (!success)
            {
                // Failure to read parameters ends the activity through OnDeactivate, which
                // finishes and completes it.
                OnDeactivate();
            }
            else
            {
                State = HooverActivityState.Started;
            }
        }

        protected override void OnDeactivate()
        {
            // Finished must be set first, because Finish throws in any other state.
            State = HooverActivityState.Finished;
            Finish();
        }


        private async Task<bool> GetHooverParamsFromBalanceAsync(CancellationToken cancellationToken)
        {
            var res = await _hooverCore.GetHooverParamsFromBalanceAsync(cancellationToken).ConfigureAwait(true);

            // At least six entries are required, and entry 0 is never read.
            if (res.Count < 6)
            {
                return false;
            }

            // These use current-culture int.Parse, which throws on values that are not integers.
            Settings.Frequency = int.Parse(res[1]);
            Settings.RampLength = int.Parse(res[2]);
            Settings.RampsToSum = int.Parse(res[3]);
            Settings.ScaleFactor = int.Parse(res[4]);
            // Entry 5 is a sample interval parsed with the invariant culture and inverted; for
            // example, "0.1" gives 10 samples per second.
            Settings.SamplesPerSecond = 1.0 / Double.Parse(res[5], CultureInfo.InvariantCulture);

            // A seventh entry is optional; without it Channels defaults to 7.
            if (res.Count < 7)
            {
                Settings.Channels = 7;
            }
            else
            {
                Settings.Channels = int.Parse(res[6]);
            }

            return true;
        }
    }
}
