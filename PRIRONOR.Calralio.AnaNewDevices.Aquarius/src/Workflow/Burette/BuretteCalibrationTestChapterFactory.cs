/*
 * Builds the one chapter used for burette calibration. The chapter carries the burette calibration
 * title and holds a module-definition step followed by the calibration step, each resolved through
 * the base factory's GetWorkflowItem. The overload that takes finished results returns a new
 * chapter with no items.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.Preparation;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette {
    public class BuretteCalibrationTestChapterFactory : AquariusBaseTestChapterFactory, IBuretteCalibrationTestChapterFactory {
        public BuretteCalibrationTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory) {}

        /// <summary>
        /// testChapterType is never read, so every chapter type yields the same two-item chapter.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType) {
            AquariusChapter chapter = new AquariusChapter();

            chapter.Name = AquariusText.CalibrateBuretteTitle;
            // Order matters: BuretteCalibrationWorkflow.CanStartItem lets an item start only after
            // the item before it has succeeded.
            chapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(BuretteCalibrationActivity), chapter));


            return chapter;
        }

        /// <summary>
        /// finishedResults is not consulted, and no items are added to the returned chapter.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults) {
            return new AquariusChapter();
        }
        
    }
}
