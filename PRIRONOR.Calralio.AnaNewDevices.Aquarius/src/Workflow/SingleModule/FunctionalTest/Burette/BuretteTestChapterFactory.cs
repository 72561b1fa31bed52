/*
 * Builds the chapter for the burette functional test. The chapter, named with the burette title,
 * holds a module definition step followed by the burette test step, both built through the base
 * factory's GetWorkflowItem. The overload that takes finished results ignores them and returns an
 * empty, unnamed chapter.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.DefineModules;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette
{
    public class BuretteTestChapterFactory : AquariusBaseTestChapterFactory, IBuretteTestChapterFactory
    {
        public BuretteTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory)
        {
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var chapter = new AquariusChapter {Name = AquariusText.BuretteTitle};
            // Items are added in this order, module definition first and the burette test after
            // it.
            chapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), chapter, true));
            chapter.AddItem(GetWorkflowItem(typeof(BuretteWorkflowTestActivity), chapter, true));
            return chapter;
        }

        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new AquariusChapter();
        }
    }
}
