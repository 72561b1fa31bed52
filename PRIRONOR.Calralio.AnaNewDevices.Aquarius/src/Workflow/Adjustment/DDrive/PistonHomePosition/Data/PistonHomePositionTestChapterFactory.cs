using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonHomePosition.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonHomePosition.Data
{
    /// <summary>
    /// TestChapter factory implementation creating the TestChapter for the D-Drive Adjustment
    /// </summary>
    public class PistonHomePositionTestChapterFactory : AquariusBaseTestChapterFactory, IPistonHomePositionTestChapterFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PistonHomePositionTestChapterFactory"/> class.
        /// </summary>
        /// <param name="activityFactory">The activity factory.</param>
        public PistonHomePositionTestChapterFactory(IActivityFactory activityFactory)
            : base(activityFactory)
        {
        }

        /// <summary>
        /// Creates the test chapter.
        /// </summary>
        /// <param name="testChapterType">Type of the test chapter.</param>
        /// <returns>
        /// A test TestChapter of the given type.
        /// </returns>
        public override PRIRONOR.Calralio.Workflow.Chapter CreateTestChapter(WorkflowBase.Workflow.TestChapterType testChapterType)
        {
            AquariusChapter testChapter = new AquariusChapter();

            // The chapter name comes from the piston home position title, not from the workflow
            // name, which is the shared D-Drive title.
            testChapter.Name = AquariusText.PistonHomePositionTitle;

            // The order matters: the modules are chosen before the adjustment activity runs, so
            // the define modules step must stay first.
            testChapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), testChapter));
            // This chapter uses DDriveAdjustmentActivity from the adjustment namespace, while the
            // piston force chapter uses its own activity type.
            testChapter.AddItem(GetWorkflowItem(typeof(DDriveAdjustmentActivity), testChapter));

            return testChapter;
        }

        /// <summary>
        /// Creates the TestChapter with finished executors
        /// </summary>
        /// <param name="finishedResults">The finished results.</param>
        /// <returns>
        /// An empty TestChapter.
        /// </returns>
        public override PRIRONOR.Calralio.Workflow.Chapter CreateTestChapter(System.Collections.Generic.Dictionary<object, ExecutorResult> finishedResults)
        {
            // The finished results are ignored, so a chapter rebuilt from earlier results is
            // always empty.
            return new AquariusChapter();
        }
    }
}
