/*
 * Extends the base standard adjustment view model so that Proceed can also resume a step the
 * standard adjustment activity is waiting on. It also reports whether the reference weight may be
 * changed.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Standard
{
    public class StandardAdjustmentActivityViewModel : OemStandardAdjustmentBaseActivityViewModel
    {
        #region Data

        private readonly StandardAdjustmentActivity _standardAdjustmentActivity;

        #endregion

        /// <summary>
        /// Read on every access. _activity is cast to StandardAdjustmentActivity, so another
        /// activity type throws InvalidCastException.
        /// </summary>
        public override bool CanChangeReferenceWeight => ((StandardAdjustmentActivity)_activity).CanChangeReferenceWeight;

        #region Constructors

        public StandardAdjustmentActivityViewModel(StandardAdjustmentActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
            // Save.
            _standardAdjustmentActivity = activity;
        }

        #endregion

        public override bool CanProceed()
        {
            // A pending step enables Proceed even when the base rules would not.
            return base.CanProceed() || _standardAdjustmentActivity.IsWaitingToContinue;
        }

        protected override void Proceed()
        {
            // Resumes only when waiting outside the start, adjusting and paused states. For
            // example, waiting in Adjusting goes to base.Proceed instead.
            if (_standardAdjustmentActivity.IsWaitingToContinue && _standardAdjustmentActivity.State != StandardAdjustmentState.WaitingForStart
                && _standardAdjustmentActivity.State != StandardAdjustmentState.Adjusting && _standardAdjustmentActivity.State != StandardAdjustmentState.AdjustmentPaused)
            {
                // Not awaited; the enabled state is refreshed straight after.
                _standardAdjustmentActivity.Continue();

                ((DelegateCommandBase)ProceedCommand).RaiseCanExecuteChanged();
            }
            else
            {
                base.Proceed();
            }
        }
    }
}
