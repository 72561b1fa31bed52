/*
 * Builds the chapter of steps for the dPump functional test. The result is a module definition
 * step followed by the dPump test step, both created through the base helper GetWorkflowItem on
 * top of the injected activity factory.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DPumpFunctionalTest.Data
{
    using System.Collections.Generic;
    using BaseClasses.Workflow;
    using Test.DPump.Workflow;
    using WorkflowBase.Workflow;
    using DefineModules;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
    using PRIRONOR.Calralio.Workflow;

    public class DPumpTestChapterFactory : AquariusBaseTestChapterFactory, IDPumpTestChapterFactory
    {
        #region Constructor

        public DPumpTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Every call builds a new chapter with the dPump title and the same two items, whatever
        /// chapter type is passed in.
        /// </summary>
        public override PRIRONOR.Calralio.Workflow.Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            AquariusChapter chapter = new AquariusChapter()
            {
                Name = AquariusText.DPumpTitle
            };
            // The dPump DefineModulesActivity is added first and the dPump workflow test second,
            // each linked to this chapter.
            chapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), chapter, true));
            chapter.AddItem(GetWorkflowItem(typeof(DPumpWorkflowTestActivity), chapter, true));
            return chapter;
        }

        /// <summary>
        /// Gives back a new chapter with no items and no name set here; the finished results are
        /// not read.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new AquariusChapter();
        }

        #endregion
    }
}
