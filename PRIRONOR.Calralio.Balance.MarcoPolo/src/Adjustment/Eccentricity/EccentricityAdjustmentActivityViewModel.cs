/*
 * Adapts the shared eccentricity view model to this balance family by deriving command and panel
 * availability from the activity's EccentricityState. Proceeding is allowed in a fixed set of
 * states, including Error, Failed and ForceAdjustmentRequired, and then only when no validation
 * errors are reported. In ForceAdjustmentRequired the proceed button reads Close and calls the
 * activity's own Proceed, and the measurement panel stays hidden. Reset is blocked in the start,
 * disabled, check-failed and forced states.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Eccentricity
{
    public class EccentricityAdjustmentActivityViewModel : Calralio.Balance.Adjustment.Eccentricity.EccentricityAdjustmentActivityViewModel
    {
        public override bool CanProceed()
        {
            var eccentricityState = Activity.State;
            if (eccentricityState == EccentricityState.AwaitingStart ||
                eccentricityState == EccentricityState.Ready ||
                eccentricityState == EccentricityState.ContinueCheck ||
                eccentricityState == EccentricityState.Checked ||
                eccentricityState == EccentricityState.CheckFormatTimesecondWarning ||
                eccentricityState == EccentricityState.CheckFormatTimesecondWarningForLoadCell ||
                eccentricityState == EccentricityState.CheckFormatStabilityTimeoutWarning ||
                eccentricityState == EccentricityState.CheckFormatStabilityTimeoutWarningForLoadCell ||
                eccentricityState == EccentricityState.CheckFormatSensitivityCheckFaulty ||
                eccentricityState == EccentricityState.Error ||
                eccentricityState == EccentricityState.Failed ||
                eccentricityState == EccentricityState.ForceAdjustmentRequired)
            {
                // Even in a listed state, proceeding needs both error flags clear and an
                // ErrorState of NoError or Error. Any other ErrorState returns false.
                return (!HasErrors && !Activity.HasErrors && (ErrorState == ErrorState.NoError || ErrorState == ErrorState.Error));
            }

            // Unlisted states, such as Disabled and CheckFailed, never allow proceeding.
            return false;
        }

        public override bool CanReset()
        {
            var eccentricityState = Activity.State;
            return eccentricityState != EccentricityState.AwaitingStart &&
                   eccentricityState != EccentricityState.Disabled &&
                   eccentricityState != EccentricityState.CheckFailed &&
                   eccentricityState != EccentricityState.ForceAdjustmentRequired;
        }

        public override string ProceedLabel
        {
            get
            {
                var state = Activity.State;
                // The forced state only offers closing, so the label is replaced before the base
                // label is consulted.
                if (state == EccentricityState.ForceAdjustmentRequired)
                {
                    return Calralio.Properties.Text.Close;
                }

                return base.ProceedLabel;
            }
        }

        protected override void Proceed()
        {
            // The cast relies on Activity being this project's EccentricityAdjustmentActivity, the
            // type the constructor accepts.
            if (Activity.State == EccentricityState.ForceAdjustmentRequired)
            {
                ((EccentricityAdjustmentActivity)Activity).Proceed();
            }
            else
            {
                base.Proceed();
            }
        }

        public override bool MeasurementsVisible
        {
            get
            {
                var eccentricityState = Activity.State;
                // Measurements appear only once a check has moved past AwaitingStart, Disabled and
                // Ready, and they stay hidden in ForceAdjustmentRequired.
                return eccentricityState != EccentricityState.AwaitingStart
                    && eccentricityState != EccentricityState.Disabled
                    && eccentricityState != EccentricityState.Ready
                    && eccentricityState != EccentricityState.ForceAdjustmentRequired;
            }
        }

        public EccentricityAdjustmentActivityViewModel(EccentricityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
