/*
 * Wraps one IActivity so it can be run as an IExecutable. The constructor rejects a null activity
 * and subscribes to the activity's PropertyChanged and Completed events, re-raising both with this
 * wrapper as sender. Name, Result, HasUnsavedData and CancelAsync are passed straight through to
 * the wrapped activity. Back navigation is not offered, and InitializeAsync does nothing.
 */
using System;
using System.ComponentModel;
using System.Media;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Activity
{
    public class ActivityExecutable : ObservableObject, IExecutable
    {
        public ActivityExecutable(IActivity activity)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            CurrentActivity = activity;

            CurrentActivity.PropertyChanged += CurrentActivity_PropertyChanged;
            CurrentActivity.Completed += CurrentActivity_Completed;
        }

        /// <summary>
        /// Re-raises with the same property name, so a binding to this wrapper sees changes to
        /// forwarded values such as Result.
        /// </summary>
        private void CurrentActivity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        private void CurrentActivity_Completed(object sender, EventArgs e)
        {
            RaiseCompleted();
        }

        public bool HasUnsavedData => CurrentActivity.HasUnsavedData;

        #region IExecutable

        public event EventHandler Completed;

        public string Name => CurrentActivity.Name;

        public string CurrentPath => CurrentActivity.Name;

        /// <summary>
        /// Back navigation is not supported here: CanBack is always false, and calling this throws
        /// InvalidOperationException.
        /// </summary>
        public Task BackAsync()
        {
            throw new InvalidOperationException();
        }

        public bool CanBack => false;

        public IActivity CurrentActivity { get; }

        public ExecutorResult Result => CurrentActivity.Result;

        public Task CancelAsync()
        {
            return CurrentActivity.CancelAsync();
        }

        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Returns an already completed task and does not call the wrapped activity's
        /// InitializeAsync.
        /// </summary>
        public Task InitializeAsync()
        {
            return Task.FromResult(0);
        }
    }
}
