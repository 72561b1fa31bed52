/*
 * Binds the shared level-sensitivity view model to this project's activity type, forwarding every
 * argument unchanged and adding no behaviour.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.LevelSensitivity
{
    using PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity;

    public class LevelSensitivityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentActivityViewModel
    {
        public LevelSensitivityAdjustmentActivityViewModel(LevelSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier,IMediaManager mediaManager)
            :base( activity, eventNotifier, mediaManager )
        {
        }
    }
}
