/*
 * Extends the base linearity view model so that the Proceed action also resumes a paused
 * step-controlled adjustment. CanProceed is true while the activity waits, and Proceed sends
 * Continue instead of advancing, unless the activity is in a state where the base step has to run.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Linearity
{
    public class LinearityAdjustmentActivityViewModel : BaseClasses.Adjustment.Linearity.LinearityBaseAdjustmentActivityViewModel
    {
        private readonly LinearityAdjustmentActivity _linearityActivity;

        public LinearityAdjustmentActivityViewModel(LinearityAdjustmentActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
            _linearityActivity = activity;
        }

        public override bool CanProceed()
        {
            return base.CanProceed() || _linearityActivity.IsWaitingToContinue;
        }

        protected override void Proceed()
        {
            // In StartNextMethod or SetAdjustmentParametersIfNeeded the base Proceed runs even
            // while the activity is waiting. Continue clears the flag synchronously before its
            // first await, so the re-query triggered by RaiseCanExecuteChanged already sees it
            // false.
            if (_linearityActivity.IsWaitingToContinue && _linearityActivity.State != LinearityState.StartNextMethod &&
                _linearityActivity.State != LinearityState.SetAdjustmentParametersIfNeeded)
            {
                _linearityActivity.Continue();
                ProceedCommand.RaiseCanExecuteChanged();
            }
            else
            {
                base.Proceed();
            }
        }
    }
}
