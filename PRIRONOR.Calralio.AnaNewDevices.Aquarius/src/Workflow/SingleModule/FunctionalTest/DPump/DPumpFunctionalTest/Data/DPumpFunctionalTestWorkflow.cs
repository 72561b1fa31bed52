/*
 * Workflow for the dPump functional test, named with the dPump title, taking its chapters from the
 * injected dPump chapter factory that it hands unchanged to its base.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DPumpFunctionalTest.Data
{
    using PRIRONOR.Calralio.Workflow;
    using SingleModule.FunctionalTest.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

    public class DPumpFunctionalTestWorkflow : SingleModuleFunctionalTestBaseWorkflow, IDPumpFunctionalTestWorkflow
    {
        #region Constructor 

        public DPumpFunctionalTestWorkflow(IDPumpTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
        }

        #endregion

        #region Properties

        public override string Name => AquariusText.DPumpTitle;

        #endregion
    }
}
