/*
 * Builds the chapter for the ISO 8655 burette calibration. The chapter holds, in order, the module
 * definition step and the calibration step, each resolved through the base class's activity
 * factory. When rebuilding from finished results, it returns an empty chapter.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette.BuretteISO8655;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette
{
    public class BuretteISO8655CalibrationTestChapterFactory : AquariusBaseTestChapterFactory, IBuretteISO8655CalibrationTestChapterFactory
    {
        public BuretteISO8655CalibrationTestChapterFactory(IActivityFactory activityFactory)
            : base(activityFactory)
        {
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var testChapter = new AquariusChapter
            {
                Name = AquariusText.CalibrateISO8655Title
            };

            // Order matters: the workflow's CanStartItem lets the calibration item start only
            // after this define-modules item has passed.
            testChapter.AddItem(GetWorkflowItem(typeof(DefineModules.DefineModulesActivity), testChapter));
            testChapter.AddItem(GetWorkflowItem(typeof(BuretteISO8655Calibration.BuretteISO8655CalibrationActivity), testChapter));

            return testChapter;
        }

        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // The finished results are not used here.
            return new AquariusChapter();
        }
    }
}
