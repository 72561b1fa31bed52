/*
 * Workflow with a single define-next-steps chapter, taken from the injected factory both on a
 * fresh start and when finished results are replayed.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
	public class DefineNextStepsWorkflow : AquariusBaseWorkflow, IDefineNextStepsWorkflow
	{
		private readonly IDefineNextStepsTestChapterFactory _testChapterFactory;
		
		public override string Name => WorkflowBaseText.DefineNextStepsTitle;

		public DefineNextStepsWorkflow(IDefineNextStepsTestChapterFactory testChapterFactory) : base(testChapterFactory)
		{
			_testChapterFactory = testChapterFactory;
		}

		protected override List<Chapter> CreateChapters()
		{
			// Calls the factory's parameterless CreateTestChapter, which is not overridden here,
			// so the chapter type it passes on comes from the base factory.
			return new List<Chapter>{ _testChapterFactory.CreateTestChapter() };
		}

	    protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
	    {
            // The factory ignores the dictionary's contents and returns a passed item.
            return new List<Chapter> { _testChapterFactory.CreateTestChapter(finishedResults) };
        }
	}
}
