/*
 * Drives a live balance readout: while started, it repeatedly asks the weight provider for the
 * current weight and tare, publishes them as change-notifying properties and tracks whether the
 * balance is showing weight, taring, zeroing or offline. Start launches a polling loop that runs
 * until Stop cancels its token source or resets the tool state. Tare and Zero use the same token
 * and pause polling by switching State. A one-shot timer is armed around each weight request, and
 * if the provider takes longer than the offline timeout, its callback posts an offline state to
 * the synchronization context captured at construction. Dispose releases only the timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.IndustryBalances.BalanceDisplay
{
    public class BalanceDisplay : ObservableObject, ITool
    {
        /// <summary>
        /// Marked volatile; the polling loop re-reads it on every pass to decide whether to keep
        /// going.
        /// </summary>
        private volatile ToolState _toolState = ToolState.Stopped;

        /// <summary>
        /// The amout of milliseconds, after which the tool goes offline, if no weight
        /// can be sent to by the balance
        /// </summary>
        private const int OfflineTimeout = 3500;

        private readonly IBalance _balance;
        private readonly IIndustryBalancesWeightProvider _industryBalancesWeightProvider;
        /// <summary>
        /// Captured from the constructing thread; when that thread has no synchronization context
        /// this is null, and the timer callback then changes nothing.
        /// </summary>
        private readonly SynchronizationContext _context;
        /// <summary>
        /// Created unarmed with no due time; PollWeight arms it for a single shot before each
        /// weight request and disarms it once the request returns.
        /// </summary>
        private readonly Timer _timer;
        /// <summary>
        /// Starts as Offline, which PollWeight treats like DisplayingWeight, so the first weight
        /// request is made right away.
        /// </summary>
        private BalanceDisplayState _state = BalanceDisplayState.Offline;
        /// <summary>
        /// Replaced on every Start; its token cancels pending weight requests, the 100 ms poll
        /// delay and the balance calls made by TareAsync and ZeroAsync.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private IWeightSample _currentWeight;
        private IWeightSample _currentTareWeight;
        private InclinationState _currentInclinationState;

        public string DisplayName => Text.DisplayTitle;

        public IWeightSample CurrentWeight
        {
            get { return _currentWeight; }
            // Raises PropertyChanged only when the reference changes; the view model re-reads its
            // display text on this notification.
            private set
            {
                if (value != _currentWeight)
                {
                    _currentWeight = value;
                    RaisePropertyChanged(nameof(CurrentWeight));
                }
            }
        }



        public IWeightSample CurrentTareWeight
        {
            get { return _currentTareWeight; }
            private set
            {
                if (value != _currentTareWeight)
                {
                    _currentTareWeight = value;
                    RaisePropertyChanged(nameof(CurrentTareWeight));
                }
            }
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public InclinationState CurrentInclinationState
        {
            get { return _currentInclinationState; }
            // Unlike the other setters, this one raises PropertyChanged on every assignment, even
            // when the value is unchanged.
            set
            {
                _currentInclinationState = value;
                RaisePropertyChanged(nameof(CurrentInclinationState));
            }
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public ToolState ToolState
        {
            get { return _toolState; }

            private set
            {
                if (value != _toolState)
                {
                    _toolState = value;
                    RaisePropertyChanged(nameof(ToolState));
                }
            }
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public BalanceDisplayState State
        {
            get { return _state; }
            // The view model uses each change here to refresh the readout text and the
            // availability of the tare and zero commands.
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        public BalanceDisplay(IBalance balance, IIndustryBalancesWeightProvider industryBalancesWeightProvider)
        {
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }
            if (industryBalancesWeightProvider == null)
            {
                throw new ArgumentNullException(nameof(industryBalancesWeightProvider));
            }
            _balance = balance;
            _industryBalancesWeightProvider = industryBalancesWeightProvider;
            _context = SynchronizationContext.Current;
            _timer = new Timer(TimerCallback);

        }

        /// <summary>
        /// Runs on a thread-pool thread when a weight request is still pending after
        /// OfflineTimeout; it blanks the weight and marks the display Offline, which also disables
        /// tare and zero in the view model.
        /// </summary>
        private void TimerCallback(object state)
        {
            // Post on context is required to avoid race conditions and
            // GUI pollution.
            _context?.Post(o =>
            {
                State = BalanceDisplayState.Offline;
                CurrentWeight = null;
                CurrentInclinationState = InclinationState.SensorNotAvailable;
            }, null);
        }

        /// <summary>
        /// Launches the polling loop without awaiting it and returns an already completed task, so
        /// the caller continues while polling runs.
        /// </summary>
        public Task Start(CancellationToken cancellationToken)
        {
            ToolState = ToolState.Started;

            _cancellationTokenSource = new CancellationTokenSource();
            PollWeight();


            return Task.FromResult(0);
        }

        public void Stop()
        {
            // Cancelling first makes any pending request or delay throw, so the loop's catch sees
            // IsCancellationRequested, disposes the source and returns.
            _cancellationTokenSource.Cancel();

            ToolState = ToolState.Stopped;
        }

        private async Task PollWeight()
        {
            while (ToolState == ToolState.Started)
            {
                try
                {
                    // While taring or zeroing, the provider is not queried and the readout is
                    // blanked instead.
                    if (State == BalanceDisplayState.DisplayingWeight ||
                        State == BalanceDisplayState.Offline)
                    {
                        // Armed before the await. If GetCurrentWeight has not completed within
                        // 3500 ms, the callback reports Offline. A completed request disarms the
                        // timer and sets DisplayingWeight again.
                        _timer.Change(OfflineTimeout, Timeout.Infinite);

                        var weight = await _industryBalancesWeightProvider.GetCurrentWeight(_cancellationTokenSource.Token);

                        CurrentWeight = weight;
                        CurrentTareWeight = _industryBalancesWeightProvider.GetCurrentTareWeight();

                        _timer.Change(Timeout.Infinite, Timeout.Infinite);

                        State = BalanceDisplayState.DisplayingWeight;
                    }
                    else
                    {
                        CurrentWeight = null;
                        CurrentInclinationState = InclinationState.SensorNotAvailable;
                    }

                    // Uses the cancellable token, so Stop ends this wait at once instead of after
                    // the full 100 ms.
                    await Task.Delay(100, _cancellationTokenSource.Token);
                }
                catch (Exception)
                {
                    // Any failure, including the cancellation caused by Stop, blanks the readout
                    // and marks it Offline. Because Offline still polls, the next pass retries
                    // after the one-second pause.
                    CurrentWeight = null;
                    CurrentInclinationState = InclinationState.SensorNotAvailable;
                    State = BalanceDisplayState.Offline;

                    if (_cancellationTokenSource.IsCancellationRequested)
                    {
                        _cancellationTokenSource.Dispose();
                        return;
                    }

                    // This delay is not cancellable, so a Stop during it takes effect at the next
                    // check of the loop condition.
                    await Task.Delay(1000);
                }
            }
        }

        public async Task TareAsync()
        {
            // Only acts from DisplayingWeight; the Taring state pauses polling for the duration.
            // The finally restores DisplayingWeight even if the balance call throws, and the
            // exception still reaches the caller.
            if (State == BalanceDisplayState.DisplayingWeight)
            {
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
            // Same pattern as TareAsync, using the Zeroing state.
            if (State == BalanceDisplayState.DisplayingWeight)
            {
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

        /// <summary>
        /// Only the timer is released here; the token source is disposed by the polling loop when
        /// it exits on cancellation.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
        }
    }
}
