/*
 * Once started, polls a pressure value from the instrument every 100 ms through the SICS client.
 * It publishes CurrentPressure, State and the inclination state for binding. Before each read, a
 * one-shot watchdog timer is armed. If a read takes longer than 1000 ms, the timer posts a reset
 * to Offline on the captured SynchronizationContext. Start launches the loop without awaiting it.
 * Stop cancels the token source and sets ToolState to Stopped; either one ends the loop. A failed
 * read comes back as an empty string rather than an exception.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.PressureDisplay
{
    public enum PressureDisplayState
    {
        None,
        Offline,
        DisplayingPressure
    }

    public class PressureDisplay : ObservableObject, ITool, IDisposable
    {
        private readonly ISicsClient _sicsClient;
        private readonly SynchronizationContext _context;
        private readonly Timer _timer;
        /// <summary>
        /// Serves both as the watchdog limit for a single read and as the back-off delay after an
        /// exception in the loop.
        /// </summary>
        private const int OfflineTimeout = 1000;
        private string _currentPressure;
        private InclinationState _currentInclinationState;
        private CancellationTokenSource _cancellationTokenSource;

        public string DisplayName => Balance.Properties.Text.DisplayTitle;

        public string CurrentPressure
        {
            get => _currentPressure;
            private set
            {
                if (value != _currentPressure)
                {
                    _currentPressure = value;
                    RaisePropertyChanged(nameof(CurrentPressure));
                }
            }
        }

        public InclinationState CurrentInclinationState
        {
            get => _currentInclinationState;
            set
            {
                _currentInclinationState = value;
                RaisePropertyChanged(nameof(CurrentInclinationState));
            }
        }

        /// <summary>
        /// Written by Start and Stop and read on every pass of the polling loop.
        /// </summary>
        private volatile ToolState _toolState = ToolState.Stopped;

        public ToolState ToolState
        {
            get => _toolState;
            private set
            {
                if (value != _toolState)
                {
                    _toolState = value;
                    RaisePropertyChanged(nameof(ToolState));
                }
            }
        }

        /// <summary>
        /// Starts as Offline, so the first pass of the loop still tries a read.
        /// </summary>
        private PressureDisplayState _state = PressureDisplayState.Offline;

        public PressureDisplayState State
        {
            get => _state;
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        public PressureDisplay(ISicsClient sicsClient)
        {
            // Captured at construction. On a thread with no context this is null, and the watchdog
            // callback then does nothing.
            _context = SynchronizationContext.Current;
            _sicsClient = sicsClient;
            // Created with no due time, so it fires only after Change arms it.
            _timer = new Timer(TimerCallback);
        }

        private void TimerCallback(object state)
        {
            _context?.Post(o =>
            {
                // Runs on the captured context, so these property changes reach bindings on that
                // context's thread.
                State = PressureDisplayState.Offline;
                CurrentPressure = null;
                CurrentInclinationState = InclinationState.None;
            }, null);
        }


        public Task Start(CancellationToken cancellationToken)
        {
            ToolState = ToolState.Running;
            // Each Start makes a new source. The loop keeps its own reference, but GetActPressure
            // uses whatever source the field holds at that moment.
            _cancellationTokenSource = new CancellationTokenSource();
            PollPressure();
            return Task.FromResult(0);
        }

        public void Stop()
        {
            // Must be called after Start, because the field is null until then.
            _cancellationTokenSource.Cancel();
            ToolState = ToolState.Stopped;
        }

        private async Task PollPressure()
        {
            var cancellationTokenSource = _cancellationTokenSource;
            while (ToolState == ToolState.Running && !cancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    // When Offline => we just want to check if the the instrument is connected
                    if (State == PressureDisplayState.DisplayingPressure || State == PressureDisplayState.Offline)
                    {
                        // A due time of 1000 ms with an infinite period fires the callback once,
                        // unless the timer is disarmed first.
                        _timer.Change(OfflineTimeout, Timeout.Infinite);
                        CurrentPressure = await GetActPressure();
                        // Example: a read that takes 1.2 s lets the watchdog post Offline at 1.0
                        // s. When the read returns, the next line sets DisplayingPressure again.
                        _timer.Change(Timeout.Infinite, Timeout.Infinite);
                        State = PressureDisplayState.DisplayingPressure;
                    }
                    else
                    {
                        // In the None state no read happens here and the value is cleared each
                        // cycle.
                        CurrentPressure = null;
                        CurrentInclinationState = InclinationState.None;
                    }

                    // Cancelling during this delay throws, and the catch below then ends the loop.
                    await Task.Delay(100, cancellationTokenSource.Token); //cycle time
                }
                catch (Exception)
                {
                    CurrentPressure = null;
                    CurrentInclinationState = InclinationState.None;
                    State = PressureDisplayState.Offline;
                    // Only on cancellation does the loop dispose its token source and exit. Other
                    // exceptions retry after the back-off.
                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        cancellationTokenSource.Dispose();
                        break;
                    }
                    // This back-off uses no token, so Stop takes effect only after it ends and the
                    // while condition is checked again.
                    await Task.Delay(OfflineTimeout);
                }
            }
        }

        public async Task<string> GetActPressure()
        {
            decimal pressure = 0.0m;
            try
            {
                // The response must have exactly three fields, and the third is parsed with the
                // invariant culture. An unparsable field leaves pressure at 0, so the method
                // returns "0".
                var command = new ListReadCommand(_sicsClient, data =>
                {
                    if (data.Count != 3)
                    {
                        throw new ResponseParsingException();
                    }

                    decimal.TryParse(data[2], NumberStyles.Any,
                        CultureInfo.InvariantCulture, out pressure);
                }, "XM0047");

                command.AddArgument(0);
                await command.ExecuteAsync(_cancellationTokenSource.Token);
            }
            catch (Exception)
            {
                // Any failure, including a wrong field count or cancellation, returns "", which
                // the view model shows as no value available.
                return "";
            }
            // Formatted in the current culture. For example, "1.25" parsed with the invariant
            // culture shows as "1,25" under a culture that uses a comma as the decimal separator.
            return pressure.ToString(CultureInfo.CurrentCulture);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the watchdog timer is released here.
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
