/*
 * Window variant of the internal ABA activity that tolerates short runs of overload readings: it
 * counts consecutive overloads and raises the base overload error only after more than five in a
 * row. The counter resets when loading proceeds, when the activity is pre-reset, and when a
 * takeover request sees an invalid reading that is not an overload. Its settings are a
 * WindowInternalRepeatabilityAbaTestSettings, created on first access.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal.Window
{
    public abstract class WindowInternalRepeatabilityAbaBaseTestActivity : InternalRepeatabilityAbaBaseTestActivity
    {
        private const int RepetitionsUntilOverloadErrorOccurs = 5;

        private int _consecutiveOverloadErrorCounter;

        public override RepeatabilityBaseSettings RepeatTestSettings => ActivityTestSettings ?? (ActivityTestSettings = new WindowInternalRepeatabilityAbaTestSettings());

        public WindowInternalRepeatabilityAbaBaseTestActivity(
            IRecordService recordService,
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            IBalanceInfo balanceInfo,
            ICore core,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider,
            IBuiltInWeights builtInWeights,
            ICustomerReportFileHandler customerReportFileHandler = null)
            : base(
                recordService,
                balance,
                balanceModeManager,
                balanceInfo,
                core,
                weightProvider,
                testSpecificationProvider,
                builtInWeights,
                customerReportFileHandler)
        {
        }

        #region Protected Interface

        protected override void SetInternalOverloadError()
        {
            // Pre-increment means the first five consecutive overloads are ignored and the sixth
            // reaches the base (counter 6 > 5), as does each later one until a reset.
            if (++_consecutiveOverloadErrorCounter > RepetitionsUntilOverloadErrorOccurs)
            {
                base.SetInternalOverloadError();
            }
        } 

        protected override void ContinueToAwaitingInternalWeightLoaded()
        {
            _consecutiveOverloadErrorCounter = 0;
            base.ContinueToAwaitingInternalWeightLoaded();
        }

        protected override void PreResetInternal()
        {
            _consecutiveOverloadErrorCounter = 0;
            base.PreResetInternal();
        }

        protected override void HandleAwaitingTestWeightTakeoverRequestNoValidWeight(Weighing.LoadRange loadRange)
        {
            // An overload reading goes to the counting logic instead of the base handler; any
            // other invalid range ends the run of overloads before the base handles it.
            if (loadRange == Weighing.LoadRange.Overload)
            {
                SetInternalOverloadError();
                return;
            }

            _consecutiveOverloadErrorCounter = 0;
            base.HandleAwaitingTestWeightTakeoverRequestNoValidWeight(loadRange);
        }
        #endregion
    }
}
