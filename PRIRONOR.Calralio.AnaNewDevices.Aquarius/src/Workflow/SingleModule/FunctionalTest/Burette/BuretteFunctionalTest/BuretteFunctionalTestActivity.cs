/*
 * Burette variant of the single-module functional test activity; it only hands its executable to
 * the base activity.
 */
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.BuretteFunctionalTest
{
    public class BuretteFunctionalTestActivity : SingleModuleFunctionalTestBaseActivity
    {
        public BuretteFunctionalTestActivity(BuretteFunctionalTestExecutable executable) : base(executable)
        {
        }
    }
}
