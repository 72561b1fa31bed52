/*
 * Burette functional test workflow that names itself with the burette title and passes its burette
 * chapter factory to the base workflow.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette
{
    public class BuretteFunctionalTestWorkflow : SingleModuleFunctionalTestBaseWorkflow, IBuretteFunctionalTestWorkflow
    {
        public override string Name => AquariusText.BuretteTitle;

        public BuretteFunctionalTestWorkflow(IBuretteTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
        }
    }
}
