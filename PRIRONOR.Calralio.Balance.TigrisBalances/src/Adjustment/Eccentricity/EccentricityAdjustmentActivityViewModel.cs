/*
 * View model for the Tigris eccentricity adjustment activity; it passes the activity, event
 * notifier and media manager unchanged to the base view model.
 */
using System.Resources;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Eccentricity {
    public class EccentricityAdjustmentActivityViewModel : EccentricityAdjustmentBaseActivityViewModel {
        public EccentricityAdjustmentActivityViewModel(EccentricityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base (activity, eventNotifier, mediaManager) {}
    }
}
