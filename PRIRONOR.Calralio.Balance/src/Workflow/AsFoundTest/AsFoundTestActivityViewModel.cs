/*
 * View model for the as-found test activity that adds one thing to its test base: an Instruction
 * asking for the mandatory tests, built anew from the localized text on every read.
 */
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest
{
    public class AsFoundTestActivityViewModel : TestBaseActivityViewModel
    {
        public AsFoundTestActivityViewModel(WorkflowExecutableActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }

        public Instruction Instruction => new Instruction(Text.PerformMandatoryTests);
    }
}
