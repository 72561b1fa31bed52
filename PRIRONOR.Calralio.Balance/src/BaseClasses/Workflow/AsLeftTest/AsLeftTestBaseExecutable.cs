/*
 * Workflow executable that wraps an IAsLeftTestBaseWorkflow and exposes its Name, State,
 * CanFinish, HasUnsavedData and CanStartItem. Property changes for CanFinish, State and
 * HasUnsavedData on the workflow are re-raised under the same names. Workflow completion updates
 * the next item and signals CanStartItem. InitializeAsync initializes the workflow first, then
 * copies its Chapters before running base initialization.
 */
using System;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest
{
    public abstract class AsLeftTestBaseExecutable :
        WorkflowExecutable
    {
        readonly IAsLeftTestBaseWorkflow _workflow;

        public override string Name => _workflow.Name;

        public AsLeftTestState State => _workflow.State;

        public AsLeftTestBaseExecutable(IAsLeftTestBaseWorkflow asLeftTestWorkflow, IRecordService recordService)
            : base(recordService)
        {
            _workflow = asLeftTestWorkflow;
            _workflow.PropertyChanged += _workflow_PropertyChanged;
            _workflow.Completed += _workflow_Completed;
        }

        void _workflow_Completed(object sender, EventArgs e)
        {
            UpdateIsNext();
            RaisePropertyChanged(nameof(CanStartItem));
        }

        void _workflow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CanFinish))
                RaisePropertyChanged(nameof(CanFinish));
            if (e.PropertyName == nameof(State))
                RaisePropertyChanged("State");
            if (e.PropertyName == nameof(HasUnsavedData))
                RaisePropertyChanged(nameof(HasUnsavedData));
        }

        public override bool CanFinish
        {
            get => _workflow.CanFinish;
            // The setter discards its value, so CanFinish is driven only by the workflow.
            protected set
            {
            }
        }

        public override bool CanStartItem(IWorkflowItem item)
        {
            try
            {
                return _workflow.CanStartItem(item);
            }
            catch
            {
                // Any exception from the workflow becomes false, so the item is reported as not
                // startable. This covers the InvalidOperationException that AsLeftTestBaseWorkflow
                // throws for an item that is in none of its chapters.
                return false;
            }
        }

        public override async System.Threading.Tasks.Task InitializeAsync()
        {
            await _workflow.InitializeAsync();
            Chapters = _workflow.Chapters;
            await base.InitializeAsync();
        }

        public override bool HasUnsavedData => _workflow.HasUnsavedData;
    }
}
