/*
 * Builds the single-item define-next-steps chapter used by the repeat-adjustment workflow, holding
 * SpecialDefineNextStepsActivity. It creates a plain Chapter, titled with the shared
 * define-next-steps text, either fresh or rebuilt for resuming from stored results.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.DefineNextSteps;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public class SpecialDefineNextStepsTestChapterFactory : AquariusBaseTestChapterFactory,
        ISpecialDefineNextStepsTestChapterFactory
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="activityFactory">The activityFactory</param>
        public SpecialDefineNextStepsTestChapterFactory(IActivityFactory activityFactory)
            : base(activityFactory)
        {
        }

        /// <summary>
        ///     Creates a chapter.
        /// </summary>
        /// <param name="testChapterType">Type of the test chapter.</param>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // The testChapterType argument is not read, so every type yields the same one-item
            // chapter.
            var chapter = new Chapter {Name = WorkflowBaseText.DefineNextStepsTitle};
            chapter.AddItem(GetWorkflowItem(typeof(SpecialDefineNextStepsActivity), chapter));
            return chapter;
        }

        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // The finishedResults argument is not read; the rebuilt form only turns off list
            // filtering and passes OK as the result to ignore.
            var chapter = new Chapter()
            {
                IsFilteredList = false,
                Name = WorkflowBaseText.DefineNextStepsTitle
            };
            chapter.AddItem(GetWorkflowItem(typeof(SpecialDefineNextStepsActivity), chapter, resultToBeIgnored: ExecutorResult.OK));
            return chapter;
        }
    }

    /// <summary>
    /// Adds no members; its separate type lets RepeatAdjustmentsWorkflow take this factory apart
    /// from its other chapter factories.
    /// </summary>
    public interface ISpecialDefineNextStepsTestChapterFactory : IAquariusBaseTestChapterFactory
    {
    }
}
