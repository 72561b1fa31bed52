/*
 * Decides whether the external-user sensitivity step may go on. Errors for fields the
 * specification leaves unset, the reference weight ("ConventionalWeight") and the tolerance, are
 * cleared first, so they cannot block the step. It then returns true only in the Predefined,
 * Adjusted or NotRelevantDiffWeightSetting state, with no errors and an ErrorState of NoError or
 * CanNotRepairError.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Sensitivity.ExternalUser
{
    public class ExternalUserSensitivityAdjustmentActivityViewModel : ExternalUserSensitivityAdjustmentBaseActivityViewModel
    {
        public override bool CanProceed()
        {
            if (((ExternalSensitivityAdjustmentSettings)((ExternalUserSensitivityAdjustmentActivity)Activity).Settings).Specification.ReferenceWeight == null)
            {
                ClearError("ConventionalWeight");
            }

            if (((ExternalSensitivityAdjustmentSettings)((ExternalUserSensitivityAdjustmentActivity)Activity).Settings).Specification.Tolerance == null)
            {
                ClearError("Tolerance");
            }

            // For example, Predefined with no errors and ErrorState NoError returns true. If any
            // error remains, the result is false even in an allowed state.
            if ((Activity.State == SensitivityAdjustmentState.Predefined || Activity.State == SensitivityAdjustmentState.Adjusted || Activity.State == SensitivityAdjustmentState.NotRelevantDiffWeightSetting) &&
                !HasErrors)
            {
                return ErrorState == ErrorState.NoError || ErrorState == ErrorState.CanNotRepairError;
            }

            return false;
        }

        public ExternalUserSensitivityAdjustmentActivityViewModel(ExternalUserSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
