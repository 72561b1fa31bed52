/*
 * Runs the "as left" functional tests as one chapter taken from the injected chapter factory. Both
 * CreateChapters overloads wrap a single factory chapter in a list, one built fresh and one
 * rebuilt from finished results. RefreshChaptersFromDefinedModules asks the factory for a
 * module-based chapter and puts it in place of inactive chapters whose item count differs, moving
 * the TestCompleted handler to the new items.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using System.Collections.Generic;
using PRIRONOR.Calralio.WorkflowBase.Workflow;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public class FunctionalTestsAsLeftWorkflow : AquariusBaseWorkflow , IFunctionalTestsAsLeftWorkflow
    {
        /// <summary>
        /// Kept beside the base class's copy so this class can call the as-left factory's
        /// module-based builder.
        /// </summary>
        private readonly IFunctionalTestsAsLeftTestChapterFactory _testChapterFactory;

        public override string Name => AquariusText.FunctionalTestsAsLeftWorkflowTitle;

        public FunctionalTestsAsLeftWorkflow(IFunctionalTestsAsLeftTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
            _testChapterFactory = testChapterFactory;
        }

        /// <summary>
        /// Always asks for the sub-device chapter type, which the factory's overload does not read.
        /// </summary>
        protected override List<Chapter> CreateChapters()
        {
            return new List<Chapter>
            {
                _testChapterFactory.CreateTestChapter(TestChapterType.SubDevice)
            };
        }

        protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new List<Chapter>
            {
                _testChapterFactory.CreateTestChapter(finishedResults)
            };
        }

        /// <summary>
        /// An inactive chapter is replaced only when its name equals the template's and its item
        /// count differs; e.g. a six-item chapter against a four-item template is replaced, while a
        /// six-item one against a six-item template is left as is.
        /// </summary>
        public async Task RefreshChaptersFromDefinedModules(CancellationToken cancellationToken)
        {
            Chapter chapter = await _testChapterFactory.CreateTestChapterFromDefinedModules(cancellationToken);

            Chapter templateChapter;
            
            templateChapter = chapter;

            for (var i = 0; i < InactiveChapters.Count; i++)
            {
                if (InactiveChapters[i].Name != templateChapter.Name || InactiveChapters[i].Items.Count == templateChapter.Items.Count) continue;
                foreach (var item in InactiveChapters[i].Items)
                {
                    // Detached first so items of the discarded chapter no longer report to
                    // TestCompleted.
                    item.Completed -= TestCompleted;
                }
                // Removing and inserting at the same index keeps the chapter order and the list
                // count, so the loop index stays valid.
                InactiveChapters.RemoveAt(i);
                InactiveChapters.Insert(i, templateChapter); 
                // Attached so completions of the new items reach TestCompleted as the old ones
                // did.
                foreach (var item in templateChapter.Items)
                {
                    item.Completed += TestCompleted;
                }
            }
        }
    }
}
