/*
 * Ties the dPump set-counters step to the shared single-module functional test activity and passes
 * its executable to that base unchanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DPump.SetCounters.DPumpSetCounters
{
    public class DPumpSetCountersActivity : SingleModuleFunctionalTestBaseActivity
    {
        public DPumpSetCountersActivity(DPumpSetCountersExecutable executable) : base(executable)
        {
        }
    }
}
