/*
 * Base for a workflow that switches between a dashboard activity and the activity of whichever
 * item is started. Derived classes set Chapters and DashBoard. Starting an item makes its new
 * activity current, and when that activity completes, the next-item marks are recomputed and the
 * dashboard becomes current again. Completion of the dashboard itself is raised as this workflow's
 * Completed event, and Finish writes a passed record.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Workflow
{
    public abstract class WorkflowExecutable : ObservableObject, IExecutable
    {
        ExecutorResult _result;
        public ExecutorResult Result
        {
            get => _result;
            protected set
            {
                _result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }

        readonly IRecordService _recordService;
        IActivity _currentActivity;
        IActivity _dashBoard;

        public abstract bool HasUnsavedData { get; }

        public abstract string Name { get; }

        public virtual Task InitializeAsync()
        {
            UpdateIsNext();
            return Task.FromResult(0);
        }

        public virtual Task CancelAsync()
        {
            return CurrentActivity?.CancelAsync();
        }

        /// <summary>
        /// The record is named by the runtime type's full name and brackets the change of Result to
        /// Passed.
        /// </summary>
        public void Finish()
        {
            _recordService.StartRecord(GetType().FullName);
            Result = ExecutorResult.Passed;
            _recordService.FinishRecord(null);
        }

        public ObservableCollection<Chapter> Chapters { get; protected set; }

        public abstract bool CanFinish { get; protected set; }

        public IActivity CurrentActivity
        {
            get => _currentActivity;
            // Unsubscribing before subscribing keeps a single handler even when the dashboard is
            // assigned again; the value must be non-null because its Completed event is subscribed
            // to.
            private set
            {
                if (_currentActivity != null)
                {
                    _currentActivity.Completed -= _currentActivity_Completed;
                }

                _currentActivity = value;
                _currentActivity.Completed += _currentActivity_Completed;
                RaisePropertyChanged(nameof(CurrentActivity));
                RaisePropertyChanged(nameof(CurrentPath));
                RaisePropertyChanged(nameof(CanBack));
            }
        }


        void _currentActivity_Completed(object sender, EventArgs e)
        {
            UpdateIsNext();
            CurrentActivity = _dashBoard;
        }

        /// <summary>
        /// Example: a workflow named Setup that is showing an activity named Overview gives Setup /
        /// Overview.
        /// </summary>
        public string CurrentPath => Name + (CurrentActivity != null ? " / " + CurrentActivity.Name : "");

        public async Task BackAsync()
        {
            // Any failure while cancelling is swallowed, so the dashboard is always restored
            // afterwards.
            if (CurrentActivity != null && CurrentActivity != _dashBoard)
            {
                try
                {
                    await CurrentActivity.CancelAsync();
                }
                catch (Exception)
                {
                }
            }
            CurrentActivity = _dashBoard;
        }

        /// <summary>
        /// Walks chapters and items from last to first, so the last startable item in the whole
        /// workflow is the only one marked next. Example: chapters A(a1, a2) and B(b1), with a1 and
        /// a2 startable and b1 not, leave only a2 with IsNext set. Chapters must already be set
        /// before this runs.
        /// </summary>
        protected virtual void UpdateIsNext()
        {
            bool nextFound = false;
            for (int i = Chapters.Count - 1; i >= 0; i--)
            {
                for (int j = Chapters[i].Items.Count - 1; j >= 0; j--)
                {
                    if (!nextFound && CanStartItem(Chapters[i].Items[j]))
                    {
                        Chapters[i].Items[j].IsNext = true;
                        nextFound = true;
                    }
                    else
                    {
                        Chapters[i].Items[j].IsNext = false;
                    }
                }
            }
        }

        public abstract bool CanStartItem(IWorkflowItem item);

        protected WorkflowExecutable(IRecordService recordService)
        {
            _recordService = recordService;
        }

        protected IActivity DashBoard
        {
            get => _dashBoard;
            // Each assignment subscribes again and makes the dashboard the current activity.
            set
            {
                _dashBoard = value;
                _dashBoard.Completed += _dashBoard_Completed;
                CurrentActivity = _dashBoard;
            }
        }

        public virtual bool CanBack => CurrentActivity != _dashBoard;

        void _dashBoard_Completed(object sender, EventArgs e)
        {
            RaiseCompleted();
        }

        void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Any item that is not an ActivityWorkflowItem, including null, throws
        /// NotSupportedException.
        /// </summary>
        public virtual void StartItem(IWorkflowItem item)
        {
            var workflowItem = item as ActivityWorkflowItem;
            if (workflowItem != null)
            {
                CurrentActivity = workflowItem.CreateActivity();
            }
            else
            {
                throw new NotSupportedException("Only activity workflow items can be started.");
            }
        }

        public event EventHandler Completed;
    }
}
