/*
 * Builds the chapter for the dSens functional test. The chapter is named with the dSens resource
 * title and holds the module definition activity followed by the dSens workflow test activity.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens
{
    public class DSensTestChapterFactory : AquariusBaseTestChapterFactory, IDSensTestChapterFactory
    {
        #region constructor(s)
        public DSensTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory)
        {
        }
        #endregion

        #region public methods
        /// <summary>
        /// The chapter type argument is not read, so every type gets the same two-item chapter.
        /// Items are added in run order, which places module definition before the sensor test.
        /// </summary>
        public override Chapter CreateTestChapter(WorkflowBase.Workflow.TestChapterType testChapterType)
        {
            var functionalTestChapter = new AquariusChapter();
            functionalTestChapter.Name = AquariusText.DSensM143Title;
            functionalTestChapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), functionalTestChapter, true));
            functionalTestChapter.AddItem(GetWorkflowItem(typeof(DSensorWorkflowTestActivity), functionalTestChapter, true));
            return functionalTestChapter;
        }

        /// <summary>
        /// The finished results are not used, and the returned chapter has no items.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new AquariusChapter();
        }
        #endregion


    }
}
