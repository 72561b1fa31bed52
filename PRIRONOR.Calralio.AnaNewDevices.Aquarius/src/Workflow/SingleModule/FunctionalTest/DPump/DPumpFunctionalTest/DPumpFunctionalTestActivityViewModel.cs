/*
 * View model for the dPump functional test activity, adding nothing beyond requiring that activity
 * type in its constructor.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DPumpFunctionalTest
{
    public class DPumpFunctionalTestActivityViewModel : SingleModuleFunctionalTestBaseActivityViewModel
    {
        public DPumpFunctionalTestActivityViewModel(DPumpFunctionalTestActivity activity) : base(activity)
        {
        }
    }
}
