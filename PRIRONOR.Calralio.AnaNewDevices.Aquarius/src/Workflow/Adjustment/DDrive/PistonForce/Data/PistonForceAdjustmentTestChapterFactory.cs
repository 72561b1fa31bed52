using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonForce.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonForce.Data
{
    /// <summary>
    /// TestChapter factory implementation creating the TestChapter for the D-Drive Adjustment
    /// </summary>
    public class PistonForceAdjustmentTestChapterFactory : AquariusBaseTestChapterFactory, IPistonForceAdjustmentTestChapterFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PistonForceAdjustmentTestChapterFactory"/> class.
        /// </summary>
        /// <param name="activityFactory">The activity factory.</param>
        public PistonForceAdjustmentTestChapterFactory(IActivityFactory activityFactory)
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
            var testChapter = new AquariusChapter();

            // The chapter shares its title with the executable's Name, so both show the same
            // piston force text.
            testChapter.Name = AquariusText.PistonForceAdjustmentTitle;

            // The define modules step is shared with the home position chapter and must come first
            // so that a D-Drive module is chosen before the adjustment.
            testChapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), testChapter));
            // The piston force activity runs second and works on the modules chosen in the
            // previous step.
            testChapter.AddItem(GetWorkflowItem(typeof(PistonForceAdjustmentActivity), testChapter));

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
