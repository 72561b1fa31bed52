/*
 * As-found test workflow whose chapters come from the base class and the chapter factory; it only
 * overrides the unsaved-data rule.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Workflow;
using System.Linq;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.WorkflowBase.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.DropLet.Workflow
{
    public class AsFoundTestWorkflow : AsFoundTestBaseWorkflow, IAsFoundTestWorkflow
    {
        public AsFoundTestWorkflow(ITestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
        }

        /// <summary>
        /// Any item that ended Successful or Failed counts as unsaved; items with neither result do
        /// not.
        /// </summary>
        public override bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item =>
        item.Result == ExecutorResult.Successful || item.Result == ExecutorResult.Failed));
    }
}
