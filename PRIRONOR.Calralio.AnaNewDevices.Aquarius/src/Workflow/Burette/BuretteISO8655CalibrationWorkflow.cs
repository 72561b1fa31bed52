/*
 * Defines the ISO 8655 burette calibration workflow. Its chapter list comes from the test chapter
 * factory, one chapter per build, either fresh or from finished results. Items inside a chapter
 * must run in order: an item can start only if the item before it has passed or, for the first
 * item, only while it has not passed yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette
{
    public class BuretteISO8655CalibrationWorkflow : AquariusBaseWorkflow, IBuretteISO8655CalibrationWorkflow
    {
        private readonly IBuretteISO8655CalibrationTestChapterFactory _testChapterFactory;

        public override string Name
        {
            get { return Properties.AquariusText.CalibrateISO8655Title; }
        }

        public BuretteISO8655CalibrationWorkflow(IBuretteISO8655CalibrationTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
            _testChapterFactory = testChapterFactory;
        }

        protected override List<Chapter> CreateChapters()
        {
            return new List<Chapter>() { _testChapterFactory.CreateTestChapter(WorkflowBase.Workflow.TestChapterType.Chapters) };
        }

        protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new List<Chapter>() { _testChapterFactory.CreateTestChapter(finishedResults) };
        }

        public override bool CanStartItem(IWorkflowItem item)
        {
            // An item found in no chapter skips the loop and falls through to false.
            if (Chapters.Any(chapter => chapter.Items.Contains(item)))
            {
                var chapter = Chapters.First(x => x.Items.Contains(item));
                // For a chapter [define modules, calibration], calibration (i = 1) may start only
                // once define modules has Passed. Define modules (i = 0) may start until its own
                // result is Passed, and not after that.
                for (int i = 0; i < chapter.Items.Count; i++)
                {
                    if (item == chapter.Items[i])
                    {
                        if (i > 0 && chapter.Items[i - 1].Result == ExecutorResult.Passed)
                        {
                            return true;
                        }
                        if (i == 0 && chapter.Items[i].Result != ExecutorResult.Passed)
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
