/*
 * Abstract adjustment view model that accepts only pH NTC 30 kΩ adjustment activities and forwards
 * the activity and core to the general adjustment view model.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.PhTempNtc30kOhmAdjustment
{
  public abstract class PhTempNtc30kOhmAdjustmentBaseActivityViewModel : AdjustmentBaseActivityViewModel
  {
    public PhTempNtc30kOhmAdjustmentBaseActivityViewModel(PhTempNtc30kOhmAdjustmentBaseActivity activity, ICore core)
      : base(activity, core)
    {
    }
  }
}
