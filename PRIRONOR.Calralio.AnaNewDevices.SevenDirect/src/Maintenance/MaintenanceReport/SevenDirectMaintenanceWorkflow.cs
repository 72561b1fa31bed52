/*
 * As-found test workflow for maintenance, built from the factory's test chapter. It lets tests
 * start only in order and marks itself finishable once every mandatory test has a result.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow.AsFoundTest;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport
{
    public class SevenDirectMaintenanceWorkflow : AsFoundTestBaseWorkflow, ISevenDirectMaintenanceWorkflow
    {
        #region public property overrides
        public override string Name
        {
            get
            {
                return AnaSevenText.PerformPmTitle;
            }
        }
        #endregion

        #region constructor
        public SevenDirectMaintenanceWorkflow(ISevenDirectMaintenanceTestChapterFactory testChapterFactory)
            : base(testChapterFactory) {}
        #endregion
        protected override void TestCompletedAdditionalTasks()
        {
            // Each mandatory item of the first chapter must be Pass or Fail and must not be a
            // CertificateWorkflowItem; an empty list also satisfies All. CanFinish is only ever
            // set to true here, never cleared.
            if (Chapters.First().MandatoryItems.All(test => 
                test.GetType() != typeof(CertificateWorkflowItem) && 
                test.IsMandatory && (test.Result == ExecutorResult.Pass || test.Result == ExecutorResult.Fail)))
            {
                CanFinish = true;
            }

        }
        public override bool CanStartItem(IWorkflowItem item)
        {
            // An item that belongs to no chapter throws InvalidOperationException.
            if (!Chapters.Any(chapter => chapter.Items.Contains(item))) throw new InvalidOperationException();
            var test = false;
            // A finished item may always be rerun.
            if (item.Result == ExecutorResult.Pass || item.Result == ExecutorResult.Fail) return true;
            // Only the first item in the first chapter without Pass or Fail may start, and test
            // records that it has been found. Example: with A at Pass and B and C unset, B returns
            // true and C returns false.
            foreach (var chapterItem in Chapters.First().Items)
            {
                if (test) continue;
                if (chapterItem.Result == ExecutorResult.Pass || chapterItem.Result == ExecutorResult.Fail) continue;
                test = true;
                if (item.Name == chapterItem.Name)return true;
            }
            return false;
        }
    }
}
