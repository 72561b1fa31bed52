/*
 * Creates the define-next-steps chapter, which holds one DefineNextStepsActivity item. The fresh
 * overload uses the chapter's default settings. The overload for finished results turns off list
 * filtering and marks the item passed, without reading the dictionary.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.DefineNextSteps;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
	public class DefineNextStepsTestChapterFactory : AquariusBaseTestChapterFactory, IDefineNextStepsTestChapterFactory
	{
		public DefineNextStepsTestChapterFactory(IActivityFactory activityFactory)
			: base(activityFactory)
		{
		}

		public override Chapter CreateTestChapter(TestChapterType testChapterType)
		{
			Chapter chapter = new Chapter { Name = WorkflowBaseText.DefineNextStepsTitle };

			// The item is built with the flag argument true and no preset result.
			chapter.AddItem(GetWorkflowItem(typeof(DefineNextStepsActivity), chapter, true));

			return chapter;
		}

	    public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
	    {
            Chapter chapter = new Chapter { IsFilteredList = false, Name = WorkflowBaseText.DefineNextStepsTitle };

            // ExecutorPassed is set regardless of what finishedResults holds.
            chapter.AddItem(GetWorkflowItem(typeof(DefineNextStepsActivity), chapter, true, ExecutorResult.ExecutorPassed));

	        return chapter;
	    }
	}
}
