/*
 * Workflow for the as-found functional tests, built from a single chapter from the injected
 * factory. RefreshChaptersFromDefinedModules asks the factory for a chapter built from the modules
 * the manager currently reports. It replaces an inactive chapter with the same name only when the
 * item counts differ, and moves the TestCompleted handler to the new items so their completion
 * still reaches the workflow.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
	public class FunctionalTestsAsFoundWorkflow : AquariusBaseWorkflow, IFunctionalTestsAsFoundWorkflow
	{
		private readonly IFunctionalTestsAsFoundTestChapterFactory _testChapterFactory;

		public override string Name => AquariusText.FunctionalTestsAsFoundWorkflowTitle;

		public FunctionalTestsAsFoundWorkflow(IFunctionalTestsAsFoundTestChapterFactory testChapterFactory)
			: base(testChapterFactory)
		{
			_testChapterFactory = testChapterFactory;
		}

		protected override List<Chapter> CreateChapters()
		{
			// The fresh chapter holds all three test items, whatever modules are defined.
			return new List<Chapter> { _testChapterFactory.CreateTestChapter() };
		}

	    protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
	    {
            // Only the tests with a stored result are restored.
            return new List<Chapter> { _testChapterFactory.CreateTestChapter(finishedResults) };
        }

        public async Task RefreshChaptersFromDefinedModules(System.Threading.CancellationToken cancellationToken)
        {
            // The awaited call initializes the module manager and queries it, so a cancellation
            // stops the refresh before any chapter is touched.
            Chapter newChapter = await _testChapterFactory.CreateTestChapterFromDefinedModules(cancellationToken);
            Chapter asFoundChapter = newChapter;
            for (int i = 0; i < InactiveChapters.Count; i++)
            {
                if (InactiveChapters[i].Name == asFoundChapter.Name)
                {
                    // Only the item count is compared. For example, if three items are shown and
                    // only the DDrive and DPump modules are defined, the new chapter has two
                    // items, so the swap happens.
                    if (InactiveChapters[i].Items.Count != asFoundChapter.Items.Count)
                    {
                        //remove handler from old chapter
                        foreach (var item in InactiveChapters[i].Items)
                        {
                            // Detaching first stops the removed items from still reporting
                            // completion.
                            item.Completed -= TestCompleted;
                        }
                        // Removing and then inserting at the same index keeps the chapter's
                        // position and the list length, so the loop index stays valid.
                        InactiveChapters.RemoveAt(i);
                        InactiveChapters.Insert(i, asFoundChapter);

                        foreach (var item in asFoundChapter.Items)
                        {
                            // Without this subscription, completion of the new items would not
                            // reach TestCompleted.
                            item.Completed += TestCompleted;
                        }
                    }
                }
            }
        }
	}
}
