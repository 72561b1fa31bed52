/*
 * Decides when the Proceed command of the user-performed external sensitivity adjustment is
 * enabled and what it does. While the activity waits on a step, Proceed resumes it through
 * Continue and refreshes the command's enabled state. Otherwise CanProceed applies its own state
 * and error checks, and Proceed falls back to the base behaviour.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Sensitivity.ExternalUser
{
    public class ExternalUserSensitivityAdjustmentActivityViewModel : ExternalUserSensitivityAdjustmentBaseActivityViewModel
    {
        private readonly ExternalUserSensitivityAdjustmentActivity _activity;

        public override bool CanProceed()
        {
            // Drops any error on these fields when the specification has no reference weight or
            // tolerance, before HasErrors is read below.
            if (((ExternalSensitivityAdjustmentSettings)((ExternalUserSensitivityAdjustmentActivity) Activity).Settings).Specification.ReferenceWeight == null)
            {
                ClearError("ConventionalWeight");
            }
            if (((ExternalSensitivityAdjustmentSettings)((ExternalUserSensitivityAdjustmentActivity) Activity).Settings).Specification.Tolerance == null)
            {
                ClearError("Tolerance");
            }

            // When not waiting, Proceed needs the start, paused or missing-dependency state, no
            // validation errors, and an OK or metrological-warning error state. While waiting it
            // is always enabled.
            if (!_activity.IsWaitingToContinue)
            {
                return (Activity.State == SensitivityAdjustmentState.WaitingForStart || Activity.State == SensitivityAdjustmentState.AdjustmentPaused || Activity.State == SensitivityAdjustmentState.MissingDependency) && !HasErrors && (ErrorState == ErrorState.OK || ErrorState == ErrorState.MetrologicalStatusWarning);
            }

            return true;
        }

        public ExternalUserSensitivityAdjustmentActivityViewModel(ExternalUserSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
            _activity = activity;
        }

        /// <summary>
        /// Continues the device step while it waits, also once paused ready to finish. In the start
        /// and missing-dependency states Proceed keeps its base meaning even if the flag is set.
        /// </summary>
        protected override void Proceed()
        {
            if (_activity.IsWaitingToContinue && _activity.State != SensitivityAdjustmentState.WaitingForStart && _activity.State != SensitivityAdjustmentState.MissingDependency)
            {
                // Continue is not awaited, but the adjustment clears its flag before its first
                // await. So the CanExecute refresh below already sees IsWaitingToContinue as
                // false.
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
