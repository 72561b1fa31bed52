/*
 * Base workflow for single-module functional tests. It builds a single chapter from the test
 * chapter factory, either the introduction chapter or one derived from the finished results, and
 * lets the items in a chapter be started only in sequence.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest
{
    public abstract class SingleModuleFunctionalTestBaseWorkflow: AquariusBaseWorkflow
    {
        private readonly IAquariusBaseTestChapterFactory _testChapterFactory;

        public SingleModuleFunctionalTestBaseWorkflow(IAquariusBaseTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
            _testChapterFactory = testChapterFactory;
        }

        protected override List<Chapter> CreateChapters()
        {            
            return new List<Chapter> {_testChapterFactory.CreateTestChapter(TestChapterType.Introduction)};
            
        }

        protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new List<Chapter> {_testChapterFactory.CreateTestChapter(finishedResults)};
        }

        /// <summary>
        /// An item that is in no chapter is refused. Within its chapter, the first item can start
        /// only while it is not yet DONE, and any later item only once the item just before it is
        /// DONE. Example: with items A DONE, B pending and C pending, A gives false, B gives true
        /// and C gives false.
        /// </summary>
        public override bool CanStartItem(IWorkflowItem item)
        {
            if (Chapters.Any(chapter => chapter.Items.Contains(item)))
            {
                var chapter = Chapters.First(x => x.Items.Contains(item));
                for (int i = 0; i < chapter.Items.Count; i++)
                {
                    if (item == chapter.Items[i])
                    {
                        if (i > 0 && chapter.Items[i - 1].Result == ExecutorResult.DONE)
                        {
                            return true;
                        }
                        if (i == 0 && chapter.Items[i].Result != ExecutorResult.DONE)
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
