using System.Threading;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Counts a waiting time down in steps, reporting each step through Counter and the end
    /// through IsFinished. Initialize starts the countdown; Stop pauses it and Start resumes it.
    /// </summary>
    public class StabilizationTimer : ObservableObject
    {
        private readonly object _lock = new object();
        private Timer _timer;
        private int _counter;
        private bool _isFinished = true;
        private int _intervalMilliseconds = 1000;

        /// <summary>
        /// Remaining steps of the countdown.
        /// </summary>
        public int Counter
        {
            get { return _counter; }
            private set
            {
                _counter = value;
                RaisePropertyChanged();
            }
        }

        public bool IsFinished
        {
            get { return _isFinished; }
            private set
            {
                _isFinished = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts a new countdown of the given number of steps, one step per interval.
        /// </summary>
        public void Initialize(int steps, int intervalMilliseconds = 1000)
        {
            lock (_lock)
            {
                StopTimer();
                _intervalMilliseconds = intervalMilliseconds;
                _isFinished = false;
                Counter = steps;
                StartTimer();
            }
        }

        /// <summary>
        /// Resumes a paused countdown; a running or finished one is left as it is.
        /// </summary>
        public void Start()
        {
            lock (_lock)
            {
                if (!_isFinished && _timer == null)
                {
                    StartTimer();
                }
            }
        }

        /// <summary>
        /// Pauses the countdown; Counter keeps the remaining steps.
        /// </summary>
        public void Stop()
        {
            lock (_lock)
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Ends the countdown at once without reporting IsFinished, so nothing waiting for the end
        /// acts on it.
        /// </summary>
        public void End()
        {
            lock (_lock)
            {
                StopTimer();
                _isFinished = true;
                Counter = 0;
            }
        }

        /// <summary>
        /// Stops the countdown and releases the timer.
        /// </summary>
        public void Cleanup()
        {
            End();
        }

        private void StartTimer()
        {
            _timer = new Timer(OnTick, null, _intervalMilliseconds, _intervalMilliseconds);
        }

        private void StopTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }

        private void OnTick(object state)
        {
            lock (_lock)
            {
                // A tick queued before Stop or End ran is ignored.
                if (_timer == null || _isFinished)
                {
                    return;
                }

                Counter = _counter - 1;
                if (_counter <= 0)
                {
                    StopTimer();
                    IsFinished = true;
                }
            }
        }
    }
}
