/*
 * Takes this family's level sensitivity activity, so it gets the terminal-aware weight reading,
 * and hands it with notifier and media manager to the shared view model.
 */
using PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Adjustment.LevelSensitivityAdjustment
{
    public class LevelSensitivityAdjustmentActivityViewModel :
        PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentActivityViewModel
    {
        public LevelSensitivityAdjustmentActivityViewModel(LevelSensitivityAdjustmentActivity activity,
            IEventNotifier eventNotifier, IMediaManager mediaManager) :
            base(activity, eventNotifier, mediaManager)
        {

        }
    }
}
