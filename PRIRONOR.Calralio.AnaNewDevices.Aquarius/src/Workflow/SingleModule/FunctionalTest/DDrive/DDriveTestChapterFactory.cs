/*
 * Builds the chapter of steps for the dDrive functional test. The result is a module definition
 * step followed by the dDrive test step, and both are created through the base helper
 * GetWorkflowItem, backed by the injected activity factory.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive
{
    using System.Collections.Generic;
    using BaseClasses.Workflow;
    using Test.DDrive.Workflow;
    using WorkflowBase.Workflow;
    using DefineModules;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
    using PRIRONOR.Calralio.Workflow;

    public class DDriveTestChapterFactory : AquariusBaseTestChapterFactory, IDDriveTestChapterFactory
    {
        #region Constructor

        public DDriveTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each call returns a new chapter named with the dDrive title that holds the same two
        /// items, whatever chapter type is passed.
        /// </summary>
        public override PRIRONOR.Calralio.Workflow.Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            AquariusChapter chapter = new AquariusChapter()
            {
                Name = AquariusText.DDrivesTitle
            };
            // Items are added in this order, module definition first and then the dDrive workflow
            // test, each tied to this chapter.
            chapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), chapter, true));
            chapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowTestActivity), chapter, true));
            return chapter;
        }

        /// <summary>
        /// Returns a new chapter with no items and no name set here; nothing is taken from the
        /// finished results.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new AquariusChapter();
        }

        #endregion
    }
}
