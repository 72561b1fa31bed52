/*
 * Concrete pH mV input adjustment view model that adds no behaviour of its own and passes the
 * activity and core to its base.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.PhMvInputAdjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.PhMvInputAdjustment
{
  public class PhMvInputAdjustmentActivityViewModel : PhMvInputAdjustmentBaseActivityViewModel
  {
    #region Constructors

    /// <summary>
    /// Typing the parameter as the concrete activity ties this view model to that activity class.
    /// </summary>
    public PhMvInputAdjustmentActivityViewModel(PhMvInputAdjustmentActivity activity, ICore core)
      : base(activity, core)
    {
    }

    #endregion Constructors
  }
}
