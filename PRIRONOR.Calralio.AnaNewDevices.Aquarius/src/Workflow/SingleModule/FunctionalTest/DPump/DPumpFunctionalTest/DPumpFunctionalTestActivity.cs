/*
 * Activity for the dPump functional test that only passes its owning executable to the base
 * activity.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DPumpFunctionalTest
{
    public class DPumpFunctionalTestActivity : SingleModuleFunctionalTestBaseActivity
    {
        public DPumpFunctionalTestActivity(DPumpFunctionalTestExecutable executable) : base(executable)
        {
        }
    }
}
