/*
 * Base for adjustment workflows whose chapters come from an injected factory. Each CreateChapters
 * overload returns a list holding a single chapter, built either for CalibrationChapter or from
 * earlier finished results. CanStartItem enforces step order inside the chapter that holds the
 * item, so an item can start once the item before it has passed.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment
{
    public abstract class AdjustmentBaseWorkflow : AquariusBaseWorkflow
    {
         private readonly IAquariusBaseTestChapterFactory _testChapterFactory;

        public AdjustmentBaseWorkflow(IAquariusBaseTestChapterFactory testChapterFactory)
          : base(testChapterFactory)
        {
            _testChapterFactory = testChapterFactory;
        }

        protected override List<Chapter> CreateChapters()
        {
            return new List<Chapter>()
      {
        ( _testChapterFactory).CreateTestChapter(TestChapterType.CalibrationChapter)
      };
        }

        protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new List<Chapter>()
      {
        ( _testChapterFactory).CreateTestChapter(finishedResults)
      };
        }

        public override bool CanStartItem(IWorkflowItem item)
        {
            // An item found in no chapter falls through to false; if several chapters hold it,
            // only the first one found is checked.
            if (Chapters.Any(chapter => chapter.Items.Contains(item)))
            {
                Chapter i = Chapters.First(x => x.Items.Contains(item));
                for (int k = 0; k < i.Items.Count; k++)
                {
                    if (item == i.Items[k])
                    {
                        // For items [A, B, C], B can start when A is Pass and C when B is Pass. A
                        // can start only while its own result is not Pass, so a passed first step
                        // cannot be started again.
                        if (k > 0 && i.Items[k - 1].Result == ExecutorResult.Pass)
                        {
                            return true;
                        }
                        if (k == 0 && i.Items[k].Result != ExecutorResult.Pass)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
