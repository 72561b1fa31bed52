/*
 * View model for the baseline adjustment activity. It adds no members and passes the activity and
 * core unchanged to AdjustmentBaseActivityViewModel.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.Baseline
{
    public class BaseLineAdjustmentActivityViewModel : AdjustmentBaseActivityViewModel
    {
        public BaseLineAdjustmentActivityViewModel(BaseLineAdjustmentActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
