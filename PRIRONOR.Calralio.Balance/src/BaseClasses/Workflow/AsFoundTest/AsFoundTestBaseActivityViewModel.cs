/*
 * Base view model for as-found test activities, whose Instruction always asks the user to perform
 * the mandatory tests and builds a new Instruction on each read.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsFoundTest
{
    public abstract class AsFoundTestBaseActivityViewModel : TestBaseActivityViewModel
    {
        public AsFoundTestBaseActivityViewModel(WorkflowExecutableActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {}

        public Instruction Instruction
        {
            get { return new Instruction(Text.PerformMandatoryTests); }
        }
    }
}
