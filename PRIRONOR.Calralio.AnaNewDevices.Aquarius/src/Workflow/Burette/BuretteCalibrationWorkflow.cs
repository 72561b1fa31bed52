/*
 * Runs burette calibration as a single workflow whose chapters come from the injected chapter
 * factory. A fresh run builds its chapter from TestChapterType.First, and the other overload
 * builds it from finished results. CanStartItem keeps strict order inside a chapter: an item may
 * start only once the item before it has succeeded, and the first item may start only while it has
 * not yet succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette {
    public class BuretteCalibrationWorkflow : AquariusBaseWorkflow, IBuretteCalibrationWorkflow {

        public override string Name {
            get {
                return AquariusText.CalibrateBuretteTitle;
            }
        }

        /// <summary>
        /// Kept as well as being passed to the base, so that both CreateChapters overrides can call
        /// it.
        /// </summary>
        private readonly IBuretteCalibrationTestChapterFactory _testChapterFactory;

        public BuretteCalibrationWorkflow(IBuretteCalibrationTestChapterFactory testChapterFactory) : base(testChapterFactory) {
            _testChapterFactory = testChapterFactory;
        }

        protected override List<Chapter> CreateChapters() {
            return new List<Chapter>() { _testChapterFactory.CreateTestChapter(TestChapterType.First) };
        }

        protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults) {
            return new List<Chapter> { _testChapterFactory.CreateTestChapter(finishedResults) };
        }

        /// <summary>
        /// Example: in a chapter [DefineModules, Calibration], Calibration may start once
        /// DefineModules has Result Sucessful, and DefineModules can be restarted until it
        /// succeeds. An item found in no chapter returns false.
        /// </summary>
        public override bool CanStartItem(IWorkflowItem item) {
            if (Chapters.Any(chapter => chapter.Items.Contains(item))) {
                // If the item appears in more than one chapter, First picks the earliest chapter
                // that contains it.
                Chapter parentChapter = Chapters.First(x => x.Items.Contains(item));

                for(int i = 0; i < parentChapter.Items.Count; i++){
                    if (item==parentChapter.Items[i]){
                        if ((i > 0) && parentChapter.Items[i-1].Result == ExecutorResult.Sucessful) {return true;}
                        if ((i == 0) && parentChapter.Items[i].Result != ExecutorResult.Sucessful) {return true;}
                    }
                }
            }
            return false;
        }
    }
}
