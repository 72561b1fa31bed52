using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow.AsLeftTest
{
    /// <summary>
    /// As-left workflow for plain balances: the family's tests, the adjustments a failed test calls
    /// for, then a new set of tests. A balance that misses an adjustment starts with the adjustments.
    /// </summary>
    public class AsLeftTestWorkflow : AsLeftTestBaseWorkflow, IAsLeftTestWorkflow
    {
        public AsLeftTestWorkflow(IBalance balance, IBuiltInWeights builtInWeights, ITestChapterFactory testChapterFactory, ICore core)
            : base(balance, builtInWeights, testChapterFactory, core)
        {
        }

        public override async Task InitializeAsync()
        {
            IAdjustmentInfo adjustmentInfo = await Balance.GetAdjustmentInfo(CancellationToken.None);
            if (HasMissingAdjustment(adjustmentInfo))
            {
                var adjustmentChapter = TestChapterFactory.CreateAdjustmentChapter(adjustmentInfo);
                foreach (var item in adjustmentChapter.Items)
                {
                    item.Completed += Adjustment_Completed;
                }

                Chapters.Add(adjustmentChapter);
                State = AsLeftTestState.Adjusting;
                return;
            }

            var testChapter = TestChapterFactory.CreateTestChapter(TestChapterType.FirstTest);
            testChapter.Name = Name;
            foreach (var item in testChapter.Items)
            {
                item.Completed += Test_Completed;
            }

            Chapters.Add(testChapter);
            CertificateWorkflowItem = testChapter.Items.FirstOrDefault() as CertificateWorkflowItem;
            State = AsLeftTestState.InitialTesting;
        }

        /// <summary>
        /// The adjustments for the failed tests of the set; an empty chapter when none applies.
        /// </summary>
        protected override Chapter ChapterForTestSet(IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = TestChapterFactory.CreateAdjustmentChapter(testSet);
            foreach (var item in chapter.Items)
            {
                item.Completed += Adjustment_Completed;
            }

            return chapter;
        }
    }
}
