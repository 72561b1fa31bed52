/*
 * View model for the configuration overview activity: all behaviour comes from the test base view
 * model, plus one instruction built from the PerformMandatoryTests text resource.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Workflow.Configuration
{
    public class LoadDataActivityViewModel : TestBaseActivityViewModel
    {
        public LoadDataActivityViewModel(LoadDataActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }

        /// <summary>
        /// A new Instruction object is created on every read of this property.
        /// </summary>
        public Instruction Instruction => new Instruction(Text.PerformMandatoryTests);
    }
}
