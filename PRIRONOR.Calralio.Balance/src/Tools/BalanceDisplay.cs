/*
 * Polls a weight provider and a balance for weight and inclination in a background loop, and
 * exposes the results as change-notifying properties for a view model. Start marks the tool as
 * running, creates a fresh cancellation source and launches the loop. Stop cancels that loop. A
 * timer acts as a watchdog: each poll pushes it back, and if it ever fires it posts an Offline
 * state with no weight onto the synchronization context captured at construction. Tare and zero
 * run only while a weight is shown, and they switch State so the loop stops reading until they
 * finish.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Tools
{
    public class BalanceDisplay : ObservableObject, ITool
    {
        /// <summary>
        /// Milliseconds. This is the watchdog timer's due time and also the pause before retrying
        /// after a failed poll.
        /// </summary>
        private const int OfflineTimeout = 1000;

        private readonly IBalance _balance;
        private readonly IWeightProvider _weightProvider;
        /// <summary>
        /// This is the context that was current when the constructor ran. The timer callback runs
        /// on a thread-pool thread and posts through it. When the context is null, the callback
        /// does nothing.
        /// </summary>
        private readonly SynchronizationContext _context;
        private readonly Timer _timer;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Volatile, so the loop's check on each pass reads the latest value written by Start or
        /// Stop.
        /// </summary>
        private volatile ToolState _toolState = ToolState.Stopped;

        public string DisplayName
        {
            get { return Properties.Text.DisplayTitle; }
        }

        private IWeightSample _currentWeight;

        public IWeightSample CurrentWeight
        {
            get { return _currentWeight; }
            // Compares references, so any new sample object raises a notification even if its
            // values match the old one, while assigning the same object again does not.
            private set
            {
                if (!ReferenceEquals(value, _currentWeight))
                {
                    _currentWeight = value;
                    RaisePropertyChanged("CurrentWeight");
                }
            }
        }

        private InclinationState _currentInclinationState;

        public InclinationState CurrentInclinationState
        {
            get { return _currentInclinationState; }
            // Unlike the other setters, this raises a notification on every assignment, even when
            // the value is unchanged.
            set
            {
                _currentInclinationState = value;
                RaisePropertyChanged("CurrentInclinationState");
            }
        }

        public ToolState ToolState
        {
            get => _toolState;
            private set
            {
                if (value != _toolState)
                {
                    _toolState = value;
                    RaisePropertyChanged("ToolState");
                }
            }
        }

        private BalanceDisplayState _state = BalanceDisplayState.Offline;

        public BalanceDisplayState State
        {
            get { return _state; }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        public BalanceDisplay(IBalance balance, IWeightProvider weightProvider)
        {
            if (balance == null)
            {
                throw new ArgumentNullException("balance");
            }
            if (weightProvider == null)
            {
                throw new ArgumentNullException("weightProvider");
            }

            _balance = balance;
            _weightProvider = weightProvider;

            _context = SynchronizationContext.Current;
            // Created with no due time, so it stays idle until PollWeight schedules it.
            _timer = new Timer(TimerCallback);
        }

        private void TimerCallback(object state)
        {
            _context?.Post(o =>
            {
                State = BalanceDisplayState.Offline;
                CurrentWeight = null;
                CurrentInclinationState = InclinationState.WithinLimits;
            }, null);
        }

        public Task Start(CancellationToken cancellationToken)
        {
            // ToolState is set before the loop starts because PollWeight exits at once unless it
            // is Running. The returned task is already complete, and polling continues in the
            // background after Start returns.
            this.ToolState = ToolState.Running;
            _cancellationTokenSource = new CancellationTokenSource();
            PollWeight();
            return Task.FromResult(0);
        }

        public void Stop()
        {
            // Cancelling ends any pending read or delay in the loop, whose catch block then sets
            // Offline, disposes the source and exits.
            _cancellationTokenSource.Cancel();
            this.ToolState = ToolState.Stopped;
        }

        private async Task PollWeight()
        {
            // Kept in a local so this loop keeps its own source even if a later Start replaces the
            // field.
            var cancellationTokenSource = _cancellationTokenSource;
            while (this.ToolState == ToolState.Running && !cancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    // Reads happen only in these two states; during Taring or Zeroing the loop
                    // clears the weight and waits.
                    if (State == BalanceDisplayState.DisplayingWeight || State == BalanceDisplayState.Offline)
                    {
                        // Pushes the watchdog back so it fires 1000 ms from now and then every 200
                        // ms. A read lasting over a second therefore turns the display Offline.
                        // The second reschedule after both reads restarts the full second for the
                        // next pass.
                        _timer.Change(OfflineTimeout, 200);
                        CurrentWeight = await _weightProvider.GetCurrentWeight(cancellationTokenSource.Token, 30000);
                        CurrentInclinationState = await _balance.GetInclinationState(cancellationTokenSource.Token);
                        _timer.Change(OfflineTimeout, 200);
                        State = BalanceDisplayState.DisplayingWeight;
                    }
                    else
                    {
                        CurrentWeight = null;
                        CurrentInclinationState = InclinationState.WithinLimits;
                    }
                    // A cancelled delay throws, which routes Stop through the catch block below.
                    await Task.Delay(200, cancellationTokenSource.Token);
                }
                catch (Exception)
                {
                    // Any failure, including cancellation, clears the weight and marks the display
                    // Offline before the loop decides whether to exit.
                    CurrentWeight = null;
                    CurrentInclinationState = InclinationState.WithinLimits;
                    State = BalanceDisplayState.Offline;

                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        cancellationTokenSource.Dispose();
                        break;
                    }

                    // This delay does not take the token, so after a failure the loop waits the
                    // full second before it checks for Stop.
                    await Task.Delay(OfflineTimeout);
                }
            }
        }

        public async Task TareAsync()
        {
            if (State == BalanceDisplayState.DisplayingWeight)
            {
                // Taring stops the loop's reads and disables both commands. The finally block
                // restores DisplayingWeight even when the tare throws, and the exception still
                // reaches the caller.
                State = BalanceDisplayState.Taring;
                try
                {
                    await _balance.TareAsync(_cancellationTokenSource.Token);
                }
                finally
                {
                    State = BalanceDisplayState.DisplayingWeight;
                }
            }
        }

        public async Task ZeroAsync()
        {
            if (State == BalanceDisplayState.DisplayingWeight)
            {
                // Same pattern as TareAsync, using the Zeroing state.
                State = BalanceDisplayState.Zeroing;
                try
                {
                    await _balance.ZeroAsync(_cancellationTokenSource.Token);
                }
                finally
                {
                    State = BalanceDisplayState.DisplayingWeight;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the timer is released here; polling is ended by Stop.
                _timer.Dispose();
            }
        }
    }
}
