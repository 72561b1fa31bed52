/*
 * Exposes a workflow activity to the view as two commands, plus its name and chapters passed
 * through unchanged. Proceed calls Finish on the activity and is enabled by its CanFinish.
 * Starting a step calls StartItem and is enabled by CanStartItem for that step. The commands stay
 * current because the view model listens to the activity's PropertyChanged for those two property
 * names, and to each started step's PropertyChanged, and then asks the matching command to
 * re-query its enabled state.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using Prism.Commands;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    /// <summary>
    /// Abstract base class containing common properties and functionality
    /// for implementing the ViewModel of <see cref="WorkflowExecutableActivity"/> 
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantDefaultMemberInitializer"),
    SuppressMessage("ReSharper", "ForCanBeConvertedToForeach")]
    public abstract class WorkflowBaseActivityViewModel : ObservableObject, IViewModel
    {
        private readonly WorkflowExecutableActivity _activity;
        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand<IWorkflowItem> StartStepCommand { get; }
        public bool WorkflowStarted { get; private set; }
        public string Name => _activity.Name;

        public WorkflowBaseActivityViewModel(WorkflowExecutableActivity activity)
        {
            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;
            ProceedCommand = new DelegateCommand(Proceed, CanFinish);
            StartStepCommand = new DelegateCommand<IWorkflowItem>(StartStep, CanStartStep);
        }

        private void Proceed()
        {
            _activity.Finish();
        }

        public ObservableCollection<Chapter> Chapters => _activity.Chapters;

        private void StartStep(IWorkflowItem step)
        {
            // Set before the item starts, so it is already true even if StartItem throws.
            WorkflowStarted = true;
            // Once a step has started, any property change on it can change which steps may start,
            // so every change re-queries StartStepCommand for all steps.
            step.PropertyChanged += Step_PropertyChanged;
            _activity.StartItem(step);
        }

        private void Step_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            StartStepCommand.RaiseCanExecuteChanged();
        }

        private bool CanStartStep(IWorkflowItem step)
        {
            return _activity.CanStartItem(step);
        }

        private bool CanFinish()
        {
            return _activity.CanFinish;
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these two literal names trigger a refresh. They must match the property names
            // the activity raises, or the commands keep their old enabled state.
            switch (e.PropertyName)
            {
                case "CanFinish":
                    ProceedCommand.RaiseCanExecuteChanged();
                    break;
                case "CanStartItem":
                    StartStepCommand.RaiseCanExecuteChanged();
                    break;
            }
        }
    }
}
