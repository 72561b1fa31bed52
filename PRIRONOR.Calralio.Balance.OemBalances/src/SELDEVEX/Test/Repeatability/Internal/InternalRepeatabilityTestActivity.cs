/*
 * Specialises the internal repeatability series test for SELDEVEX balances. It loads the
 * repeatability specification from the SELDEVEX provider and resets the shared result object to an
 * empty series. The initialize-reset hook and the pre-reset hook both clear the result the same
 * way: zero weight, the settings' measurement unit, and the requested pretest and test counts. A
 * series therefore starts from the same empty state whichever path reaches it.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Repeatability.Internal
{
    using System.Threading;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Activity;
    using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
    using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;
    using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Record;

    /// <summary>
    /// PRIRONOR-SICS InternalRepeatabilityTestActivity
    /// </summary>
    public class InternalRepeatabilityTestActivity : InternalRepeatabilitySeriesBaseTestActivity
    {
        /// <summary>
        /// All dependencies pass unchanged to the series base class, and the constructor adds no
        /// state of its own.
        /// </summary>
        public InternalRepeatabilityTestActivity(
            IRecordService recordService,
            IBalance balance, 
            IBalanceInfo balanceInfo, 
            IBalanceModeManager balanceModeManager, 
            ICore core, 
            IWeightProvider weightProvider, 
            ITestSpecificationProvider testSpecificationProvider, 
            IBuiltInWeights builtInWeights
            ) : base(recordService, balance, balanceInfo, balanceModeManager, core, weightProvider, testSpecificationProvider, builtInWeights)
        {
        }

        /// <summary>
        /// Initializes specification.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellationToken token.
        /// </param>
        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // The repeatability specification is loaded from the SELDEVEX specification provider.
            RepeatTestSettings.Specification = await ((ITestSpecificationProvider)TestSpecificationProvider).GetRepeatabilityTestSpecification(cancellationToken);
        }

        /// <summary>
        /// Called when [initialize reset].
        /// </summary>
        protected override void OnInitializeReset()
        {
            // Sizes the result for the requested number of pretests and tests, so both counts need
            // to be in the settings by the time initialization reaches this hook.
            InternalRepeatTestResult.Reset(Weight.Zero, RepeatTestSettings.MeasurementUnit, InternalRepeatTestSettings.NumberOfPretestsRequested, InternalRepeatTestSettings.NumberOfTestsRequested);
        }

        /// <summary>
        /// Called from Reset before reset of internal of BaseActivity.
        /// </summary>
        protected override void PreResetInternal()
        {
            // Issues, outcome and error state are cleared first, so the activity reads as pending
            // and error-free before the stabilization timer is stopped and the result is emptied.
            PendingIssueProvider.ClearIssues();
            Result = ExecutorResult.Pending;
            ErrorState = ErrorState.None;
            StabilizationTimer.End();
            InternalRepeatTestResult.Reset(Weight.Zero, RepeatTestSettings.MeasurementUnit, InternalRepeatTestSettings.NumberOfPretestsRequested, InternalRepeatTestSettings.NumberOfTestsRequested);
        }
    }
}
