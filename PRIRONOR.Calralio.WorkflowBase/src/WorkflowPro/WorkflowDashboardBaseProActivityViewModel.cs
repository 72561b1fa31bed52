/*
 * Extends the workflow activity view model with the dashboard's display data. It keeps the
 * dashboard activity that is also passed to the base constructor, and reads the title, media list
 * and its visibility, the instruction and the proceed label from that activity on each access.
 */
using System.Collections.Generic;
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    public abstract class WorkflowDashboardBaseProActivityViewModel : WorkflowBaseActivityViewModel
    {
        protected readonly WorkflowDashboardBaseProActivity _DashboardActivity;
            
        public string WorkflowTitle => _DashboardActivity.WorkflowTitle;
        
        public string MediaInstructionTitle => _DashboardActivity.MediaInstructionTitle;

        public IReadOnlyList<IMediaItem> MediaItems => _DashboardActivity.MediaItems;

        public bool IsMediaItemsListVisible => _DashboardActivity.IsMediaItemsListVisible;

        /// <summary>
        /// Exposed under the name Instruction, but it returns the workflow's currently visible
        /// instruction, which UpdateIsNext and updateWorkflowInstruction can change.
        /// </summary>
        public Instruction Instruction => _DashboardActivity.WorkflowInstruction;
        
        public virtual string ProceedLabel => _DashboardActivity.ProceedLabel;

        protected WorkflowDashboardBaseProActivityViewModel(WorkflowDashboardBaseProActivity activity)
            : base(activity)
        {
            _DashboardActivity = activity;
        }
        
        protected void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
    }
}
