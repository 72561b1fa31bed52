/*
 * Concrete pH NTC 30 kΩ temperature adjustment view model that adds no behaviour of its own and
 * forwards the activity and core to its base.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.PhTempNtc30kOhmAdjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.PhTempNtc30kOhmAdjustment
{
  public class PhTempNtc30kOhmAdjustmentActivityViewModel : PhTempNtc30kOhmAdjustmentBaseActivityViewModel
  {
    #region Constructors

    /// <summary>
    /// Typing the parameter as the concrete activity ties this view model to that activity class.
    /// </summary>
    public PhTempNtc30kOhmAdjustmentActivityViewModel(PhTempNtc30kOhmAdjustmentActivity activity, ICore core)
      : base(activity, core)
    {
    }

    #endregion Constructors
  }
}
