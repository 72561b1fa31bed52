/*
 * Abstract adjustment view model that accepts only conductivity adjustment activities and forwards
 * the activity and core to the general adjustment view model.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.ConductivityAdjustment
{
  public abstract class ConductivityAdjustmentBaseActivityViewModel : AdjustmentBaseActivityViewModel
  {
    public ConductivityAdjustmentBaseActivityViewModel(ConductivityAdjustmentBaseActivity activity, ICore core)
      : base(activity, core)
    {
    }
  }
}
