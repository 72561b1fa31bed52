/*
 * Workflow executable that forwards to an IWorkflow received at construction, reading Name,
 * CanFinish, HasUnsavedData and CanStartItem straight from that workflow. It subscribes to the
 * workflow's events and re-raises changes to CanFinish and HasUnsavedData as its own
 * notifications. When the workflow completes, it updates the next item. InitializeAsync
 * initializes the workflow before copying its Chapters, and base initialization runs only after
 * that.
 */
using System;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsFoundTest
{
    public abstract class AsFoundTestBaseExecutable : WorkflowExecutable
    {
        readonly IWorkflow _workflow;

        protected AsFoundTestBaseExecutable(IWorkflow workflow, IRecordService recordService)
            : base(recordService)
        {
            _workflow = workflow;
            _workflow.PropertyChanged += _workflow_PropertyChanged;
            _workflow.Completed += _workflow_Completed;
        }

        void _workflow_Completed(object sender, EventArgs e)
        {
            UpdateIsNext();
            // Completion can change which items may start, so listeners are told to re-check
            // CanStartItem after the next item is updated.
            RaisePropertyChanged(nameof(CanStartItem));
        }

        void _workflow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CanFinish))
                RaisePropertyChanged(nameof(CanFinish));
            if (e.PropertyName == nameof(HasUnsavedData))
                RaisePropertyChanged(nameof(HasUnsavedData));
        }
        public override bool HasUnsavedData => _workflow.HasUnsavedData;

        public override string Name => _workflow.Name;

        public override async System.Threading.Tasks.Task InitializeAsync()
        {
            await _workflow.InitializeAsync();
            Chapters = _workflow.Chapters;
            await base.InitializeAsync();
        }

        // ReSharper disable once ValueParameterNotUsed
        public override bool CanFinish
        {
            get { return _workflow.CanFinish; }
            // The setter ignores its value, so CanFinish always reflects the wrapped workflow.
            protected set { }
        }

        public override bool CanStartItem(IWorkflowItem item)
        {
            return _workflow.CanStartItem(item);
        }

    }
}
