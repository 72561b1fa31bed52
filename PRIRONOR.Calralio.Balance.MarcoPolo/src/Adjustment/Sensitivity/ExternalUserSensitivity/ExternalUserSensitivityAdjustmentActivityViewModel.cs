/*
 * Binds the shared external user sensitivity view model to this balance family's activity type.
 * The constructor accepts only that activity and adds no behaviour.
 */
namespace PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Sensitivity.ExternalUserSensitivity
{
    public class ExternalUserSensitivityAdjustmentActivityViewModel : Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivityViewModel
    {
        public ExternalUserSensitivityAdjustmentActivityViewModel(ExternalUserSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : 
            base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
