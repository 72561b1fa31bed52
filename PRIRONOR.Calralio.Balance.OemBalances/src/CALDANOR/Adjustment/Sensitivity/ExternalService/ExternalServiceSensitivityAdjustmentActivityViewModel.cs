/*
 * Drives the Proceed button of the external-service sensitivity adjustment so it can also resume
 * the device when a run pauses between steps. CanProceed and Proceed both read the activity's
 * IsWaitingToContinue flag. While it is set, Proceed calls the activity's Continue instead of the
 * base step, then asks the button to re-check whether it may run.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Sensitivity.ExternalService
{
    public class ExternalServiceSensitivityAdjustmentActivityViewModel : ExternalServiceSensitivityBaseAdjustmentActivityViewModel
    {
        private readonly ExternalServiceSensitivityAdjustmentActivity _activity;
        public ExternalServiceSensitivityAdjustmentActivityViewModel(ExternalServiceSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
            _activity = activity;
        }

        /// <summary>
        /// Without a tolerance in the specification, a stale tolerance error is cleared so it does
        /// not block starting.
        /// </summary>
        public override bool CanProceed()
        {
            if (((ExternalSensitivityAdjustmentSettings)((ExternalServiceSensitivityAdjustmentActivity) Activity).Settings).Specification.Tolerance == null)
            {
                ClearError("Tolerance");
            }

            if (!_activity.IsWaitingToContinue)
            {
                // Example: in AdjustmentPaused with no errors and a MetrologicalStatusWarning
                // state, Proceed is enabled; in any running state it is not.
                return (Activity.State == SensitivityAdjustmentState.WaitingForStart || Activity.State == SensitivityAdjustmentState.AdjustmentPaused || Activity.State == SensitivityAdjustmentState.MissingDependency) && !HasErrors && (ErrorState == ErrorState.OK || ErrorState == ErrorState.MetrologicalStatusWarning);
            }

            // While the device waits, it can always be continued, whatever the state or errors.
            return true;
        }
        protected override void Proceed()
        {
            // Continues the device step only while it waits mid-run; otherwise Proceed keeps its
            // base behaviour.
            if (_activity.IsWaitingToContinue && _activity.State != SensitivityAdjustmentState.WaitingForStart && _activity.State != SensitivityAdjustmentState.MissingDependency)
            {
                // The shown adjustment clears its waiting flag before its first await, so the
                // refresh below already sees it false.
                _activity.Continue();

                ((DelegateCommandBase)ProceedCommand).RaiseCanExecuteChanged();
            }
            else
            {
                base.Proceed();
            }
        }
    }
}
