using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Core
{
    /// <summary>
    /// Runs one executable at a time (an activity alone runs in an <see cref="ActivityExecutable"/>),
    /// starts each activity that becomes current in it (initialize, activate, activated) and
    /// deactivates the one it replaces. A sticky executable stays in the background while others
    /// run and becomes current again when they end.
    /// </summary>
    public class Executor : ObservableObject, IExecutor
    {
        private static readonly ILogger Logger = new Logger();

        private readonly ICoreManager _core;
        private readonly IEventNotifier _eventNotifier;

        /// <summary>
        /// Held by every switch between executables, so activations, cancels and completions run
        /// one after the other.
        /// </summary>
        private readonly SemaphoreSlim _switchLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The start of the activity an executable made current itself (outside a switch); a cancel
        /// waits for it.
        /// </summary>
        private Task _starting = Task.FromResult(0);

        private ExecutorState _state;
        private bool _isShutDown;
        private IExecutable _stickyExecutable;

        public Executor(ICoreManager core, IEventNotifier eventNotifier)
        {
            _core = core ?? throw new ArgumentNullException(nameof(core));
            _eventNotifier = eventNotifier ?? throw new ArgumentNullException(nameof(eventNotifier));
        }

        public ExecutorState State
        {
            get { return _state; }
            private set
            {
                _state = value;
                RaisePropertyChanged(nameof(State));
                RaisePropertyChanged(nameof(CanBack));
                RaisePropertyChanged(nameof(CanCancel));
            }
        }

        public IExecutable CurrentExecutable { get; private set; }

        public IActivity CurrentActivity { get; private set; }

        public string CurrentPath => CurrentExecutable?.CurrentPath;

        public bool CanBack => State == ExecutorState.Idle && CurrentExecutable?.CanBack == true;

        /// <summary>
        /// The sticky executable is not canceled by the user, only by CancelSticky or ShutDown.
        /// </summary>
        public bool CanCancel => State == ExecutorState.Idle && CurrentExecutable != null && CurrentExecutable != _stickyExecutable;

        public async Task<IActivity> ActivateActivityAsync(string activityType, ActivationFlags flags)
        {
            IExecutable executable = await ActivateAsync(() => new ActivityExecutable(_core.RetrieveInstance<IActivity>(activityType)), flags);
            return executable.CurrentActivity;
        }

        public Task<IActivity> ActivateActivityAsync(IItem item, ActivationFlags flags)
        {
            return ActivateActivityAsync(item.Type, flags);
        }

        public Task<IExecutable> ActivateExecutableAsync(string executableType, ActivationFlags flags)
        {
            return ActivateAsync(() => _core.RetrieveInstance<IExecutable>(executableType), flags);
        }

        public Task<IExecutable> ActivateExecutableAsync(IItem item, ActivationFlags flags)
        {
            return ActivateExecutableAsync(item.Type, flags);
        }

        public Task BackAsync()
        {
            if (!CanBack)
            {
                throw new InvalidOperationException();
            }

            return CurrentExecutable.BackAsync();
        }

        public async Task CancelAsync(CancelationMode mode = CancelationMode.Keep, bool ignoreErrors = false)
        {
            await _switchLock.WaitAsync();
            try
            {
                State = _isShutDown ? ExecutorState.ShuttingDown : ExecutorState.Canceling;

                // An activity still starting is deactivated once it has started; a failed start was
                // published when it failed.
                await _starting.ContinueWith(task => { });

                var toCancel = new List<IExecutable>();
                if (CurrentExecutable != null && CurrentExecutable != _stickyExecutable)
                {
                    toCancel.Add(CurrentExecutable);
                }

                if (mode != CancelationMode.Keep && _stickyExecutable != null)
                {
                    toCancel.Add(_stickyExecutable);
                    _stickyExecutable = null;
                }

                foreach (IExecutable executable in toCancel)
                {
                    Detach(executable);
                    if (executable == CurrentExecutable)
                    {
                        SetCurrent(null);
                    }

                    try
                    {
                        await executable.CancelAsync();
                    }
                    catch (Exception e) when (ignoreErrors)
                    {
                        Logger.Error("Canceling " + executable.Name + " failed.", e);
                    }
                }

                await ReturnToStickyAsync();
            }
            finally
            {
                State = _isShutDown ? ExecutorState.ShuttingDown : ExecutorState.Idle;
                _switchLock.Release();
            }
        }

        public Task ShutdownAsync()
        {
            _isShutDown = true;
            return CancelAsync(CancelationMode.ShutDown, true);
        }

        /// <summary>
        /// A missing connection is published as ConnectionRequiredEvent, so the shell asks for a
        /// reconnect; other failures of a user's activation as ErrorEvent. Both are rethrown.
        /// </summary>
        private async Task<IExecutable> ActivateAsync(Func<IExecutable> create, ActivationFlags flags)
        {
            try
            {
                return await SwitchToAsync(create, flags);
            }
            catch (ConnectionRequiredException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                throw;
            }
            catch (Exception e) when (flags.HasFlag(ActivationFlags.IsUserActivity) && !(e is OperationCanceledException))
            {
                _eventNotifier.Publish(new ErrorEvent { RelatedException = e });
                throw;
            }
        }

        private async Task<IExecutable> SwitchToAsync(Func<IExecutable> create, ActivationFlags flags)
        {
            if (_isShutDown)
            {
                throw new InvalidOperationException("The executor is shut down.");
            }

            if (!await _switchLock.WaitAsync(flags.HasFlag(ActivationFlags.Enqueue) ? Timeout.Infinite : 0))
            {
                throw new InvalidOperationException("Another executable is being activated.");
            }

            IExecutable executable = null;
            try
            {
                State = ExecutorState.Switching;
                executable = create();

                // The executable it replaces is canceled, unless it is the sticky one, which only
                // loses its activity until it becomes current again. Its failure is logged and does
                // not fail the one that takes its place.
                IExecutable previous = CurrentExecutable;
                SetCurrent(null);
                if (previous != null && previous != _stickyExecutable)
                {
                    Detach(previous);
                    try
                    {
                        await previous.CancelAsync();
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Canceling " + previous.Name + " failed.", e);
                    }
                }

                if (flags.HasFlag(ActivationFlags.StartSticky))
                {
                    IExecutable previousSticky = _stickyExecutable;
                    _stickyExecutable = executable;
                    if (previousSticky != null)
                    {
                        Detach(previousSticky);
                        await previousSticky.CancelAsync();
                    }
                }

                executable.PropertyChanged += Executable_PropertyChanged;
                executable.Completed += Executable_Completed;
                CurrentExecutable = executable;
                await executable.InitializeAsync();
                await StartActivityAsync(executable.CurrentActivity);
                return executable;
            }
            catch (Exception)
            {
                if (executable != null)
                {
                    Detach(executable);
                    if (executable == _stickyExecutable)
                    {
                        _stickyExecutable = null;
                    }

                    SetCurrent(null);
                }

                await ReturnToStickyAsync();
                throw;
            }
            finally
            {
                State = ExecutorState.Idle;
                _switchLock.Release();
            }
        }

        /// <summary>
        /// Makes the sticky executable current again when nothing else is.
        /// </summary>
        private async Task ReturnToStickyAsync()
        {
            if (CurrentExecutable == null && _stickyExecutable != null)
            {
                CurrentExecutable = _stickyExecutable;
                await StartActivityAsync(_stickyExecutable.CurrentActivity);
            }
        }

        /// <summary>
        /// Deactivates the current activity and clears the current executable and activity.
        /// </summary>
        private void SetCurrent(IExecutable executable)
        {
            CurrentActivity?.Deactivate();
            CurrentActivity = null;
            CurrentExecutable = executable;
            RaiseCurrentChanged();
        }

        private async Task StartActivityAsync(IActivity activity)
        {
            if (activity == CurrentActivity)
            {
                return;
            }

            IActivity previous = CurrentActivity;
            CurrentActivity = activity;
            previous?.Deactivate();
            if (activity != null)
            {
                await activity.InitializeAsync();
                await activity.ActivateAsync();
            }

            RaiseCurrentChanged();
            if (activity != null)
            {
                await activity.ActivatedAsync();
            }
        }

        private void RaiseCurrentChanged()
        {
            RaisePropertyChanged(nameof(CurrentExecutable));
            RaisePropertyChanged(nameof(CurrentActivity));
            RaisePropertyChanged(nameof(CurrentPath));
            RaisePropertyChanged(nameof(CanBack));
            RaisePropertyChanged(nameof(CanCancel));
        }

        private void Detach(IExecutable executable)
        {
            executable.PropertyChanged -= Executable_PropertyChanged;
            executable.Completed -= Executable_Completed;
        }

        /// <summary>
        /// An executable changes its current activity itself, e.g. a workflow starting one of its
        /// items or going back to its dashboard.
        /// </summary>
        private async void Executable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender != CurrentExecutable)
            {
                return;
            }

            try
            {
                switch (e.PropertyName)
                {
                    case nameof(IExecutable.CurrentActivity):
                        await (_starting = StartActivityAsync(CurrentExecutable.CurrentActivity));
                        break;
                    case nameof(IExecutable.CurrentPath):
                        RaisePropertyChanged(nameof(CurrentPath));
                        break;
                    case nameof(IExecutable.CanBack):
                        RaisePropertyChanged(nameof(CanBack));
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                _eventNotifier.Publish(new ErrorEvent { RelatedException = ex });
            }
        }

        /// <summary>
        /// A completed executable is dropped; when it was current the sticky one takes its place.
        /// </summary>
        private async void Executable_Completed(object sender, EventArgs e)
        {
            await _switchLock.WaitAsync();
            try
            {
                var executable = (IExecutable)sender;
                Detach(executable);
                if (executable == _stickyExecutable)
                {
                    _stickyExecutable = null;
                }

                if (executable == CurrentExecutable)
                {
                    SetCurrent(null);
                    await ReturnToStickyAsync();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                _switchLock.Release();
            }
        }
    }
}
