/*
 * Abstract adjustment view model that accepts only Pt1000 temperature adjustment activities and
 * forwards the activity and core to the general adjustment view model.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.TemperaturePt1000Adjustment
{
  public abstract class TemperaturePt1000AdjustmentBaseActivityViewModel : AdjustmentBaseActivityViewModel
  {
    public TemperaturePt1000AdjustmentBaseActivityViewModel(TemperaturePt1000AdjustmentBaseActivity activity, ICore core)
      : base(activity, core)
    {
    }
  }
}
