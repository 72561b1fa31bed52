/*
 * Binds this balance family's eccentricity adjustment activity to the shared eccentricity view
 * model, passing notifier and media manager through unchanged.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Adjustment.Eccentricity
{
    public class EccentricityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment.EccentricityAdjustmentBaseActivityViewModel
    {
        public EccentricityAdjustmentActivityViewModel(EccentricityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
