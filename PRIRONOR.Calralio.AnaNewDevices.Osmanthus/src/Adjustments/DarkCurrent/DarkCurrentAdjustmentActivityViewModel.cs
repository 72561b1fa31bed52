/*
 * View model for the dark current adjustment activity. It adds no members and passes the activity
 * and core unchanged to AdjustmentBaseActivityViewModel.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.DarkCurrent
{
    public class DarkCurrentAdjustmentActivityViewModel : AdjustmentBaseActivityViewModel
    {
        public DarkCurrentAdjustmentActivityViewModel(DarkCurrentAdjustmentActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
