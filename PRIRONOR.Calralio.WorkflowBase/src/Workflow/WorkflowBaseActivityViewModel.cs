/*
 * Adapts a WorkflowExecutableActivity for binding: Name and Chapters pass straight through,
 * ProceedCommand finishes the activity while its CanFinish holds, and StartStepCommand starts an
 * item when the activity's CanStartItem allows it. Commands are requeried when the activity raises
 * PropertyChanged named "CanFinish" or "CanStartItem", and on any property change of a step
 * started through this view model.
 */
using Prism.Commands;
using System.ComponentModel;

namespace PRIRONOR.Calralio.WorkflowBase.Workflow
{
    public abstract class WorkflowBaseActivityViewModel : ObservableObject, IViewModel
    {
        private readonly PRIRONOR.Calralio.Workflow.WorkflowExecutableActivity _activity;

        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand<PRIRONOR.Calralio.Workflow.IWorkflowItem> StartStepCommand { get; }

        /// <summary>
        /// Set when the first step is started and never reset by this class.
        /// </summary>
        public bool WorkflowStarted { get; private set; }

        public string Name { get { return _activity.Name; } }

        public WorkflowBaseActivityViewModel(PRIRONOR.Calralio.Workflow.WorkflowExecutableActivity activity)
        {
            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;
            ProceedCommand = new DelegateCommand(Proceed, CanFinish);
            StartStepCommand = new DelegateCommand<PRIRONOR.Calralio.Workflow.IWorkflowItem>(StartStep, CanStartStep);
        }

        private void Proceed()
        {
            _activity.Finish();
        }

        public System.Collections.ObjectModel.ObservableCollection<PRIRONOR.Calralio.Workflow.Chapter> Chapters
        {
            get { return _activity.Chapters; }
        }

        private void StartStep(PRIRONOR.Calralio.Workflow.IWorkflowItem step)
        {
            WorkflowStarted = true;
            // Steps are only watched after being started through this command.
            step.PropertyChanged += Step_PropertyChanged;
            _activity.StartItem(step);
        }
        private void Step_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            StartStepCommand.RaiseCanExecuteChanged();
        }
        private bool CanStartStep(PRIRONOR.Calralio.Workflow.IWorkflowItem step)
        {
            return _activity.CanStartItem(step);
        }

        private bool CanFinish()
        {
            return _activity.CanFinish;
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The names are matched as literal strings, so they must equal the property names the
            // activity raises.
            if (e.PropertyName == "CanFinish")
            {
                ProceedCommand.RaiseCanExecuteChanged();
            }

            if (e.PropertyName == "CanStartItem")
            {
                StartStepCommand.RaiseCanExecuteChanged();
            }
        }

    }
}
