/*
 * Concrete conductivity adjustment view model that adds no behaviour of its own and passes the
 * activity and core to its base.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.ConductivityAdjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.ConductivityAdjustment
{
  public class ConductivityAdjustmentActivityViewModel : ConductivityAdjustmentBaseActivityViewModel
  {
    #region Constructors

    /// <summary>
    /// Typing the parameter as the concrete activity ties this view model to that activity class.
    /// </summary>
    public ConductivityAdjustmentActivityViewModel(ConductivityAdjustmentActivity activity, ICore core)
      : base(activity, core)
    {
    }

    #endregion Constructors
  }
}
