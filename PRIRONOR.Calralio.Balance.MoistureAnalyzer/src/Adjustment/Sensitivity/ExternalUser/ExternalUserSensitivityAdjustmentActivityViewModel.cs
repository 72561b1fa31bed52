/*
 * Ties the shared external-user sensitivity adjustment view model to this analyzer's activity
 * subclass; the constructor only forwards the activity, event notifier and media manager to the
 * base class.
 */
using PRIRONOR.Calralio;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Sensitivity.ExternalUser
{
	public class ExternalUserSensitivityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivityViewModel
	{
		public ExternalUserSensitivityAdjustmentActivityViewModel(ExternalUserSensitivityAdjustmentActivity activity,
			IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
		{
		}
	}
}
