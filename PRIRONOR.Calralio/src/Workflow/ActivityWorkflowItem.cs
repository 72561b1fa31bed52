/*
 * Wraps one activity type as an entry in a workflow chapter, creating a fresh activity instance
 * from the factory each time it is started. The item subscribes to the current instance, re-raises
 * the instance's property changes under the same names and turns the instance's completion into
 * its own Completed event. Result and HasUnsavedData read through to that instance and fall back
 * to NotAvailable and false before any instance exists.
 */
using PRIRONOR.Calralio.Activity;
using System;
using PRIRONOR.Calralio.Properties;

namespace PRIRONOR.Calralio.Workflow
{
    public class ActivityWorkflowItem : ObservableObject, IWorkflowItem
    {
        readonly IActivityFactory _activityFactory;
        Type ActivityType { get; }

        public ActivityWorkflowItem(IActivityFactory activityFactory, Type activityType, Chapter chapter, string newWorkflowItemName=null)
        {
            _activityFactory = activityFactory;
            ActivityType = activityType;
            Chapter = chapter;
            // Without an explicit name, the factory's display name for the activity type is used.
            Name = newWorkflowItemName ?? activityFactory.GetActivityDisplayName(activityType);
            // Stored as one semicolon-separated string made of the two localized option labels.
            WorkFlowOptions = Text.Mandatory + ";" + Text.Optional;
        }

        public Chapter Chapter { get; }

        public string Name { get; }

        private string _workFlowOptions;
        public string WorkFlowOptions
        {
            get => _workFlowOptions;
            set => _workFlowOptions = value;
        }

        public bool IsMandatory { get; set; }

        bool _isNext;

        public bool IsNext
        {
            get => _isNext;
            set
            {
                _isNext = value;
                RaisePropertyChanged(nameof(IsNext));
            }
        }

        public virtual ExecutorResult Result => _currentInstance?.Result ?? ExecutorResult.NotAvailable;

        IActivity _currentInstance;

        public event EventHandler Completed;

        /// <summary>
        /// Detaches from any previous instance first so that its later events no longer reach this
        /// item. Result is raised because it now reads from the new instance.
        /// </summary>
        public IActivity CreateActivity(bool isRemarkForInternalUseOnly = true)
        {
            if (_currentInstance != null)
            {
                _currentInstance.PropertyChanged -= Activity_PropertyChanged;
                _currentInstance.Completed -= Activity_Completed;
            }

            _currentInstance = _activityFactory.CreateActivity(ActivityType);
            _currentInstance.IsPartOfAWorkflow = true;
            _currentInstance.IsRemarkForInternalUseOnly = isRemarkForInternalUseOnly;
            _currentInstance.PropertyChanged += Activity_PropertyChanged;
            _currentInstance.Completed += Activity_Completed;
            RaisePropertyChanged(nameof(Result));
            return _currentInstance;
        }

        void Activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Listeners to Completed run before the instance is marked as no longer part of the
        /// workflow.
        /// </summary>
        void Activity_Completed(object sender, EventArgs e)
        {
            RaiseCompleted();
            _currentInstance.IsPartOfAWorkflow = false;
        }

        void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        public bool HasUnsavedData => _currentInstance?.HasUnsavedData ?? false;
    }
}
