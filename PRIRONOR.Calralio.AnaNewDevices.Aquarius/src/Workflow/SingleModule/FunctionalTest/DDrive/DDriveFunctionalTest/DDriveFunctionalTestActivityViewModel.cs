/*
 * View model for the dDrive functional test activity, adding nothing to its base except requiring
 * that specific activity type when constructed.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive.DDriveFunctionalTest
{
    public class DDriveFunctionalTestActivityViewModel : SingleModuleFunctionalTestBaseActivityViewModel
    {
        public DDriveFunctionalTestActivityViewModel(DDriveFunctionalTestActivity activity) : base(activity)
        {
        }
    }
}
