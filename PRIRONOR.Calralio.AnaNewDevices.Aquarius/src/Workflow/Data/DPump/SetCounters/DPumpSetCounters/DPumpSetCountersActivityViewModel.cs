/*
 * View model for the dPump set-counters activity. It reuses the single-module functional test view
 * model and supplies only its instruction text.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DPump.SetCounters.DPumpSetCounters
{
    public class DPumpSetCountersActivityViewModel : SingleModuleFunctionalTestBaseActivityViewModel
    {
        /// <summary>
        /// Builds a new Instruction from the resource text each time the property is read.
        /// </summary>
        public override Instruction Instruction => new Instruction(AquariusText.DPumpSetCountersWorkflowInstruction);

        public DPumpSetCountersActivityViewModel(DPumpSetCountersActivity activity) : base(activity)
        {
        }
    }
}
