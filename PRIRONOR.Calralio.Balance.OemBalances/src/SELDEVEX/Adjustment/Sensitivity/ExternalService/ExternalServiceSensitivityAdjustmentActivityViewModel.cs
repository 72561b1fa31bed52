/*
 * Decides whether the external-service sensitivity step may go on. A missing tolerance in the
 * specification clears any "Tolerance" error first, so that error cannot block the step. The step
 * may then proceed only in the Predefined, Adjusted or NotRelevantDiffWeightSetting state, with no
 * errors and an ErrorState of NoError or CanNotRepairError.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Sensitivity.ExternalService
{
    public class ExternalServiceSensitivityAdjustmentActivityViewModel : ExternalServiceSensitivityBaseAdjustmentActivityViewModel
    {
        public override bool CanProceed()
        {
            if (((ExternalSensitivityAdjustmentSettings)((ExternalServiceSensitivityAdjustmentActivity)Activity).Settings).Specification.Tolerance == null)
            {
                ClearError("Tolerance");
            }

            // For example, Adjusted with no errors and ErrorState CanNotRepairError returns true.
            // Any other state returns false, whatever the errors are.
            if ((Activity.State == SensitivityAdjustmentState.Predefined || Activity.State == SensitivityAdjustmentState.Adjusted || Activity.State == SensitivityAdjustmentState.NotRelevantDiffWeightSetting) &&
                !HasErrors)
            {
                return ErrorState == ErrorState.NoError || ErrorState == ErrorState.CanNotRepairError;
            }

            return false;
        }

        public ExternalServiceSensitivityAdjustmentActivityViewModel(ExternalServiceSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
