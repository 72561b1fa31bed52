/*
 * Builds a maintenance workflow from one chapter supplied by the subclass's CreateChapter
 * overloads, hooks Test_Completed onto each item's Completed event and adds the chapter to
 * Chapters. A dictionary of finished results goes to the second overload and marks the workflow
 * finishable at once; otherwise CanFinish is set once every mandatory item of the first chapter
 * has a final result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using PRIRONOR.Calralio.WorkflowBase.Workflow.AsFoundTest;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport;

using CertificateWorkflowItem = PRIRONOR.Calralio.Workflow.CertificateWorkflowItem;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport
{
    public abstract class OsmanthusMaintenanceBaseWorkflow : AsFoundTestBaseWorkflow
    {
        /// <summary>
        /// Hides the inherited property with the narrower factory type; code holding the object as
        /// its base type reads the base property instead.
        /// </summary>
        public new IOsmanthusMaintenanceTestChapterFactory TestChapterFactory { get; }

        public OsmanthusMaintenanceBaseWorkflow(IOsmanthusMaintenanceTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
            if (testChapterFactory == null)
            {
                throw new ArgumentNullException(nameof(testChapterFactory));
            }
            TestChapterFactory = testChapterFactory;
        }

        public override Task InitializeAsync()
        {
            Chapter workflow = CreateChapter();

            // Every item must implement ICompletable or the cast throws InvalidCastException.
            foreach (IWorkflowItem test in workflow.Items)
            {
                ((ICompletable)test).Completed += Test_Completed;
            }

            Chapters.Add(workflow);

            return Task.FromResult(0);
        }

        protected override void TestCompletedAdditionalTasks()
        {
            // First() throws if no chapter has been added yet. The exact-type check means any
            // mandatory CertificateWorkflowItem leaves CanFinish unchanged, while an empty
            // mandatory list sets it.
            if (Chapters.First().MandatoryItems.All(test => test.GetType() != typeof(CertificateWorkflowItem)
                                                            && test.IsMandatory &&
                                                            (test.Result == ExecutorResult.Failed ||
                                                             test.Result == ExecutorResult.Passed ||
                                                             test.Result == ExecutorResult.TerminatedApplication)))
            {
                CanFinish = true;
            }
        }

        public virtual Task InitializeAsync(Dictionary<object, ExecutorResult> finishedResults)
        {
            if (finishedResults == null)
            {
                // A null dictionary means there are no finished results to pass on, so the plain
                // initialization is used instead.
                return InitializeAsync();
            }
            Chapter workflow = CreateChapter(finishedResults);

            foreach (IWorkflowItem test in workflow.Items)
            {
                ((ICompletable)test).Completed += Test_Completed;
            }

            Chapters.Add(workflow);
            // Set immediately, without checking the results of the items in the new chapter.
            CanFinish = true;

            return Task.FromResult(0);
        }

        protected abstract Chapter CreateChapter();
        protected abstract Chapter CreateChapter(Dictionary<object, ExecutorResult> finishedResults);
    }
}
