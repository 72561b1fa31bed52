/*
 * Functional-test workflow whose default chapters, in order, are an installation test chapter, a
 * service data chapter and a report chapter, all built by the injected factory. The
 * finished-results overload instead yields only the factory's test chapter for those results.
 * RefreshChaptersFromDefinedModules swaps in a chapter rebuilt from the defined modules and moves
 * the TestCompleted subscriptions over to its items.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.FunctionalTest
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Workflow;
    using Properties;
    using WorkflowBase.Workflow;
    using PRIRONOR.Calralio.Workflow;

    public abstract class FunctionalTestsBaseWorkflow : AquariusBaseWorkflow, IFunctionalTestsBaseWorkflow
    {
        private readonly IFunctionalTestsBaseTestChapterFactory _testChapterFactory;

        public override string Name => AquariusText.FunctionalTestsWorkflowTitle;

        public FunctionalTestsBaseWorkflow(IFunctionalTestsBaseTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
            _testChapterFactory = testChapterFactory;
        }

        protected override List<Chapter> CreateChapters()
        {
            var workflow = new List<Chapter>
            {
                _testChapterFactory.CreateTestChapter(TestChapterType.Installation),
                _testChapterFactory.CreateServiceDataChapter(),
                _testChapterFactory.CreateCreateReportChapter()
            };

            return workflow;
        }

        protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new List<Chapter>
            {
                _testChapterFactory
                    .CreateTestChapter(finishedResults)
            };
        }

        public async Task RefreshChaptersFromDefinedModules(CancellationToken cancellationToken)
        {
            var refreshedChapter = await _testChapterFactory.CreateTestChapterFromDefinedModules(cancellationToken);

            var chapter = refreshedChapter;
            // Each inactive chapter with the same name is replaced in place, keeping its position,
            // and the loop continues after a match. With duplicate names, every match gets the
            // same new chapter object and its items are subscribed once per match; with no match,
            // the new chapter is dropped.
            for (var i = 0; i < InactiveChapters.Count; i++)
            {
                if (InactiveChapters[i].Name == chapter.Name)
                {
                    foreach (var item in InactiveChapters[i].Items)
                    {
                        item.Completed -= TestCompleted;
                    }

                    InactiveChapters.RemoveAt(i);
                    InactiveChapters.Insert(i, chapter);

                    foreach (var item in chapter.Items)
                    {
                        item.Completed += TestCompleted;
                    }
                }
            }
        }
    }
}
