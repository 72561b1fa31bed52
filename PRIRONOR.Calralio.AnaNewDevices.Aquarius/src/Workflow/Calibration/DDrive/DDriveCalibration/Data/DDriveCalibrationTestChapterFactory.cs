/*
 * Builds the d-drive calibration chapter, titled with the d-drive calibration text. It holds the
 * d-drive DefineModulesActivity and then DDriveCalibrationActivity, each resolved through the base
 * factory's GetWorkflowItem. The overload that takes finished results returns a chapter with no
 * items.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DefineModules;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DDriveCalibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.Preparation;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DDriveCalibration.Data {
    public class DDriveCalibrationTestChapterFactory : AquariusBaseTestChapterFactory, IDDriveCalibrationTestChapterFactory {
        public DDriveCalibrationTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory) {}

        /// <summary>
        /// testChapterType is not read; every value yields the same chapter.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType) {
            AquariusChapter chapter = new AquariusChapter();

            chapter.Name = AquariusText.CalibrateDDriveTitle;
            // By the using directives, DefineModulesActivity here is the
            // Calibration.DDrive.DefineModules type, not the D-Sens class of the same name.
            chapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(DDriveCalibrationActivity), chapter));

            return chapter;
        }

        /// <summary>
        /// finishedResults is ignored and an empty chapter is returned.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults) {
            return new AquariusChapter();
        }
        
    }
}
