/*
 * Runs the as-found test as an executable. The constructor keeps the workflow for the unsaved-data
 * check and installs an as-found dashboard activity bound to this executable.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using System.Diagnostics.CodeAnalysis;

namespace PRIRONOR.Calralio.Balance.DropLet.Workflow
{
    public class AsFoundTestExecutable : AsFoundTestBaseExecutable
    {
        private readonly IWorkflow _workflow;

        public AsFoundTestExecutable(IAsFoundTestWorkflow asFoundTestWorkflow, IRecordService recordService) : base(asFoundTestWorkflow, recordService)
        {
            _workflow = asFoundTestWorkflow;

            DashBoard = new AsFoundTestActivity(this);
        }

        /// <summary>
        /// True while the open activity or the workflow still holds results.
        /// </summary>
        public override bool HasUnsavedData => (CurrentActivity != null && CurrentActivity.HasUnsavedData) || _workflow.HasUnsavedData;

    }
}
