/*
 * Burette view model for the single-module functional test that passes its activity to the base
 * view model and adds nothing else.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.BuretteFunctionalTest
{
    public class BuretteFunctionalTestActivityViewModel : SingleModuleFunctionalTestBaseActivityViewModel
    {
        public BuretteFunctionalTestActivityViewModel(BuretteFunctionalTestActivity activity) : base(activity)
        {
        }
    }
}
