/*
 * View model for the baseline as-left adjustment activity. Its constructor accepts only that
 * activity type and forwards it with the core to AdjustmentBaseActivityViewModel.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.BaselineAsLeft
{
    public class BaseLineAsLeftAdjustmentActivityViewModel : AdjustmentBaseActivityViewModel
    {
        public BaseLineAsLeftAdjustmentActivityViewModel(BaseLineAsLeftAdjustmentActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
