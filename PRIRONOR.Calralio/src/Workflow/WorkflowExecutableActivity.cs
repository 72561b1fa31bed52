/*
 * An activity that fronts a WorkflowExecutable, exposing its chapters and forwarding start,
 * start-check and finish requests to it. Every property change on the workflow is re-raised under
 * the same name on this activity.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Properties;

namespace PRIRONOR.Calralio.Workflow
{
    public abstract class WorkflowExecutableActivity : BaseActivity
    {
        readonly WorkflowExecutable _workflowExecutable;

        public override string Name => Text.Overview;

        public WorkflowExecutableActivity(WorkflowExecutable workflowExecutable)
        {
            _workflowExecutable = workflowExecutable;
            _workflowExecutable.PropertyChanged += _workflow_PropertyChanged;
        }


        void _workflow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        public ObservableCollection<Chapter> Chapters => _workflowExecutable.Chapters;

        /// <summary>
        /// The workflow writes its passed record before RaiseCompleted is called.
        /// </summary>
        public void Finish()
        {
            _workflowExecutable.Finish();
            RaiseCompleted();
        }

        public virtual bool CanFinish => _workflowExecutable.CanFinish;

        public void StartItem(IWorkflowItem item)
        {
            _workflowExecutable.StartItem(item);
        }

        public bool CanStartItem(IWorkflowItem item)
        {
            return _workflowExecutable.CanStartItem(item);
        }
    }
}
