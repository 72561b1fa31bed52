using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance
{
    /// <summary>
    /// Dashboard of a balance maintenance, with the balance's service manual at hand.
    /// </summary>
    public class MaintenanceBaseActivityViewModel : TestBaseActivityViewModel
    {
        public MaintenanceBaseActivityViewModel(MaintenanceBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }

        public Instruction Instruction => new Instruction(Text.PerformMandatoryTests);
    }
}
