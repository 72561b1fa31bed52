/*
 * Base dashboard activity that keeps the WorkflowBaseProExecutable it was built with and exposes
 * that executable's title, media items, instruction and proceed label to the dashboard view model.
 * Each property reads through on every access, so it reflects the executable's current values,
 * which in turn come from its workflow.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    public abstract class WorkflowDashboardBaseProActivity : WorkflowExecutableActivity
    {
        private readonly WorkflowBaseProExecutable _workflowExecutable;
        public string WorkflowTitle => _workflowExecutable.WorkflowTitle;

        public string MediaInstructionTitle => _workflowExecutable.MediaInstructionTitle;

        public IReadOnlyList<IMediaItem> MediaItems => _workflowExecutable.MediaItems;

        public bool IsMediaItemsListVisible => _workflowExecutable.IsMediaItemsListVisible;

        public virtual string ProceedLabel => _workflowExecutable.ProceedLabel;
        public Instruction WorkflowInstruction => _workflowExecutable.WorkflowInstruction;
        
        protected List<string> _instructions = new List<string>();
        
        #region Constructor

        protected WorkflowDashboardBaseProActivity(WorkflowBaseProExecutable workflowExecutable) :
            base(workflowExecutable)
        {
            // The same executable is passed to the base activity and kept here for the
            // read-through properties.
            _workflowExecutable = workflowExecutable;
        }

        #endregion Constructor
    }
}
