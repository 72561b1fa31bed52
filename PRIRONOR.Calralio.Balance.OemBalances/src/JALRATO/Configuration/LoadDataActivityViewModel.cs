/*
 * Specialises the shared workflow LoadDataActivityViewModel for JALRATO by passing the activity
 * and media manager to the base class.
 */
using PRIRONOR.Calralio.Balance.Workflow.Configuration;

namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Configuration
{
    public class LoadDataActivityViewModel : PRIRONOR.Calralio.Balance.Workflow.Configuration.LoadDataActivityViewModel
    {
        public LoadDataActivityViewModel(LoadDataActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        { }
    }
}
