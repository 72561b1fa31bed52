/*
 * Base class for activities. Public lifecycle methods call protected virtual On* hooks that
 * derived classes override, and the async hooks receive the token of a shared
 * CancellationTokenSource. Each started hook task is stored in CurrentTask, which refuses a new
 * task while the previous one is still running. CancelAsync cancels the token source and replaces
 * it with a new one, waits for the running task, then runs OnCancelAsync and raises Completed.
 * String validation helpers for user input are included as well.
 */
using PRIRONOR.Calralio.Properties;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Activity
{
    public abstract class BaseActivity : ObservableObject, IActivity
    {

        #region < Fields and propertys >

        /// <summary>
        /// Characters that CheckInputValue rejects anywhere in a value.
        /// </summary>
        public readonly char[] InvalidInputCharacters = new char[] { '\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>' };

        /// <summary>
        /// CancelAsync replaces this source, so hooks started after a cancel get a fresh token,
        /// while code still holding the old token sees it cancelled.
        /// </summary>
        protected CancellationTokenSource CancellationTokenSource { get; private set; } = new CancellationTokenSource();

        /// <summary>
        /// Set while CancelAsync is awaiting, so a second call during that time returns at once
        /// instead of cancelling again.
        /// </summary>
        private bool _isCancelling;

        public abstract string Name { get; }

        public bool IsPartOfAWorkflow { get; set; } = false;

        public bool IsRemarkForInternalUseOnly { get; set; } = false;

        /// <summary>
        /// The default implementation accepts no configuration and returns false; derived classes
        /// override it to take one.
        /// </summary>
        public virtual bool setConfiguration(object configuration)
        {
            return false;
        }

        public virtual object getConfiguration()
        {
            return null;
        }

        private ExecutorResult _result;

        public ExecutorResult Result
        {
            get => _result;

            protected set
            {
                // PropertyChanged is raised only when the value actually changes.
                if (value != _result)
                {
                    _result = value;
                    RaisePropertyChanged(nameof(Result));
                }
            }
        }

        private Task _currentTask;

        protected Task CurrentTask
        {
            get { return _currentTask; }

            set
            {
                // Throws if the previous task is still running, so overlapping lifecycle calls
                // fail instead of losing track of the earlier task.
                if (_currentTask != null && !_currentTask.IsCompleted)
                {
                    throw new InvalidOperationException("The previous task has not completed yet.");
                }

                _currentTask = value;
            }
        }

        #endregion

        #region < Events >

        public event EventHandler Completed;

        #endregion

        #region < Methods >

        /// <summary>
        ///  Is executed each time a workflow is selected.
        ///  Can be used to reset or cancel any pending tasks that could remain from  a previouse activity.  
        /// </summary>
        /// <returns></returns>
        public async Task InitializeAsync()
        {
            // The hook is invoked before the CurrentTask setter checks the previous task, so if
            // that check throws, the new hook has already started running.
            CurrentTask = OnInitializeAsync(CancellationTokenSource.Token);
            await CurrentTask;
        }

        /// <summary>
        /// Is executed when logged into a DUT
        /// </summary>
        /// <returns></returns>
        public async Task ActivateAsync()
        {
            CurrentTask = OnActivateAsync(CancellationTokenSource.Token);
            await CurrentTask;
        }


        public async Task ActivatedAsync()
        {
            CurrentTask = OnActivatedAsync(CancellationTokenSource.Token);
            await CurrentTask;
        }


        /// <summary>
        /// Is executed each time before switching to another device
        /// </summary>
        public void Deactivate()
        {
            OnDeactivate();
        }

        /// <summary>
        /// Is executed each time a workflow is ended
        /// <para>Can be used to save data and create customer reports</para>
        /// </summary>
        public void Deinitialize()
        {
            OnDeinitialize();
        }

        /// <summary>
        /// Is executed each time a activity is ended
        /// </summary>
        public async Task CancelAsync()
        {
            // A call made while another cancel is in progress, or while the current token is
            // already cancelled, does nothing.
            if (_isCancelling || CancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            _isCancelling = true;
            try
            {
                try
                {
                    // Exceptions thrown by Cancel, for example from registered callbacks, are
                    // ignored so the rest of the cancellation still runs.
                    CancellationTokenSource.Cancel();
                }
                catch
                {
                }

                // The new source is created before awaiting, so any lifecycle call made during the
                // wait gets an uncancelled token.
                CancellationTokenSource = new CancellationTokenSource();

                if (CurrentTask != null)
                {
                    try
                    {
                        // Cancellation of the awaited task is expected and swallowed. Any other
                        // exception leaves CancelAsync, which skips OnCancelAsync and Completed,
                        // but the finally block still clears the flag.
                        await CurrentTask;
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }

                await OnCancelAsync();
                // Completed is raised only after OnCancelAsync has finished.
                RaiseCompleted();
            }
            finally
            {
                _isCancelling = false;
            }
        }

        #endregion

        #region < Virtual methods >

        public virtual bool HasUnsavedData => false;

        protected virtual Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }

        protected virtual Task OnActivateAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }

        protected virtual Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }

        protected virtual void OnDeactivate()
        {
        }

        protected virtual void OnDeinitialize()
        {
            // Overrides should call this base method to keep the workflow flag reset.
            IsPartOfAWorkflow = false;
        }

        protected virtual Task OnCancelAsync()
        {
            return Task.FromResult(0);
        }

        #endregion

        #region < Helper methods >

        protected void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region < Dispose methods >

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The task is disposed only when it has completed, because Task.Dispose throws on
                // a task that is still running.
                if (CurrentTask != null && CurrentTask.IsCompleted)
                {
                    CurrentTask.Dispose();
                }

                CancellationTokenSource?.Dispose();
            }
        }

        /// <summary>
        /// A null value throws ArgumentException with the cannot-be-empty text. A zero-length
        /// string passes, because no forbidden character is found.
        /// </summary>
        public void CheckInputValue(string value)
        {
            if (value == null)
            {
                throw new ArgumentException(Text.ArgumentExceptionCannotBeEmpty);
            }

            if (value.IndexOfAny(InvalidInputCharacters) != -1)
            {
                throw new ArgumentException(Text.NotAllowedCharacters);
            }
        }

        /// <summary>
        /// Checks run in order: null, then forbidden characters, then length. For example, with
        /// maxLength 5, "abcde" passes and "abcdef" throws the max-characters message.
        /// </summary>
        public void CheckInputValue(string value, uint maxLength)
        {
            CheckInputValue(value);

            if (value.Length > maxLength)
            {
                throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, maxLength));
            }
        }

        /// <summary>
        /// Applies the maximum length before the minimum. For example, with max 10 and min 3, "ab"
        /// passes the max check and then throws the min-characters message.
        /// </summary>
        public void CheckInputValue(string value, uint maxLength, uint minLength)
        {
            CheckInputValue(value, maxLength);

            if (value.Length < minLength)
            {
                throw new ArgumentException(string.Format(Text.ArgumentExceptionMinCharacters, minLength));
            }
        }
        #endregion
    }
}
