/*
 * Binds the shared single-module functional test activity to the dSens functional test executable;
 * all behaviour comes from the base activity.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens.DSensFunctionalTest
{
    public class DSensFunctionalTestActivity : SingleModuleFunctionalTestBaseActivity
    {
        #region constructor(s)
        public DSensFunctionalTestActivity(DSensFunctionalTestExecutable executable) : base(executable)
        {
        }
        #endregion
    }
}
