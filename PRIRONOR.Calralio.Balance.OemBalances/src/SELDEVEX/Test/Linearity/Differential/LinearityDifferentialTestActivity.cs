using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential;


namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Linearity.Differential
{
    /// <summary>
    /// Implements the External Linearity Differential Test Activity
    /// </summary>
    public class LinearityDifferentialTestActivity : LinearityDifferentialBaseTestActivity
    {
        /// <summary>
        /// Flag set while the view model waits for the settings to be reset to their defaults
        /// </summary>
        public bool WaitForResetDefaults { get; set; } = false;

        /// <summary>
        /// Flag to indicate that the settings were already reset, so no waiting is required
        /// </summary>
        public bool WaitForResetDefaultsNotRequired { get; set; } = false;

        /// <summary>
        /// <see cref="BaseClasses.Linearity.Test.LinearityBaseTestActivity.Testsettings"/>
        /// </summary>
        protected override LinearityBaseTestSettings Testsettings => _testSettings ?? (_testSettings = new LinearityTestSettings());

        /// <summary>
        /// Creates the Balance Linearity Differential Test Activity
        /// </summary>
        public LinearityDifferentialTestActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, ICore core, IWeightProvider weightProvider, Specification.ITestSpecificationProvider testSpecificationProvider)
                : base(recordService, balance, balanceModeManager,core, weightProvider, testSpecificationProvider)
        {
        }

        /// <summary>
        /// <see cref="BaseClasses.Linearity.Test.LinearityBaseTestActivity.OnInitializeSpecificationAsync"/>
        /// </summary>
        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // The provider is cast to the SELDEVEX interface to get the SELDEVEX linearity specification.
            Testsettings.Specification = await ((Specification.ITestSpecificationProvider)TestSpecificationProvider).GetLinearityTestSpecification(cancellationToken);
        }

        /// <summary>
        /// <see cref="LinearityBaseTestActivity.ResetInternal"/>
        /// </summary>
        protected override void ResetInternal()
        {
            Result = ExecutorResult.NotSet;
            ErrorState = ErrorState.None;
            PendingIssueProvider.ClearIssues();
            // The result is reset with the current settings before they go back to their defaults.
            LTestResult.Reset(Settings.MaxCapacity, new Weighing.Weight(1), Weighing.Weight.Zero, Settings.MeasurementUnit);
            // The ordering of these flags works as in the repeatability activity: no-wait first,
            // then the reset, then the release.
            WaitForResetDefaultsNotRequired = true;
            Testsettings.ResetToDefaults();
            WaitForResetDefaults = false;

        }
    }
}
