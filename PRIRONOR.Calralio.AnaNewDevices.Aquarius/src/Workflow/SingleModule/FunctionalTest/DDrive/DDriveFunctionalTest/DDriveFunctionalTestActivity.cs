/*
 * Activity for the dDrive functional test: it adds nothing to its base and only hands the owning
 * executable up to it.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive.DDriveFunctionalTest
{
    public class DDriveFunctionalTestActivity: SingleModuleFunctionalTestBaseActivity
    {
        public DDriveFunctionalTestActivity(DDriveFunctionalTestExecutable executable) : base(executable)
        {
        }
    }
}
