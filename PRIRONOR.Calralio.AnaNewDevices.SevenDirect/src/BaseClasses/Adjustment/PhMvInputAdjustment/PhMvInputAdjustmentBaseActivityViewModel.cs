/*
 * Abstract adjustment view model that accepts only pH mV input adjustment activities and forwards
 * the activity and core to the general adjustment view model.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.PhMvInputAdjustment
{
  public abstract class PhMvInputAdjustmentBaseActivityViewModel : AdjustmentBaseActivityViewModel
  {
    public PhMvInputAdjustmentBaseActivityViewModel(PhMvInputAdjustmentBaseActivity activity, ICore core)
      : base(activity, core)
    {
    }
  }
}
