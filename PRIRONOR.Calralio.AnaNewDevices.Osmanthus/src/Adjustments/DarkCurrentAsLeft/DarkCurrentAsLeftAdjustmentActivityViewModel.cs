/*
 * View model for the dark current as-left adjustment activity. Its constructor accepts only that
 * activity type and forwards it with the core to AdjustmentBaseActivityViewModel.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.DarkCurrentAsLeft
{
    public class DarkCurrentAsLeftAdjustmentActivityViewModel : AdjustmentBaseActivityViewModel
    {
        public DarkCurrentAsLeftAdjustmentActivityViewModel(DarkCurrentAsLeftAdjustmentActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
