/*
 * Concrete Pt1000 temperature adjustment view model that adds no behaviour of its own and forwards
 * the activity and core to its base.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.TemperaturePt1000Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.TemperaturePt1000Adjustment
{
  public class TemperaturePt1000AdjustmentActivityViewModel : TemperaturePt1000AdjustmentBaseActivityViewModel
  {
    #region Constructors

    /// <summary>
    /// Typing the parameter as the concrete activity ties this view model to that activity class,
    /// not to another adjustment.
    /// </summary>
    public TemperaturePt1000AdjustmentActivityViewModel(TemperaturePt1000AdjustmentActivity activity, ICore core)
      : base(activity, core)
    {
    }

    #endregion Constructors
  }
}
