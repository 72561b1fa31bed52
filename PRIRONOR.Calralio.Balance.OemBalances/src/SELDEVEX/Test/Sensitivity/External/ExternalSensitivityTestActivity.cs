/*
 * Sets up the SELDEVEX external sensitivity test on the sensitivity base activity, with its own
 * settings type and specification source. A reset reapplies the specification defaults to the
 * settings, empties the result, and clears issues and errors. Two public flags let the view model
 * tell whether this reset has finished: ResetInternal raises one on entry and lowers the other as
 * its last step. The view model waits on these flags before it reloads its displayed values.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Sensitivity.External
{
    using System.Threading;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Activity;
    using PRIRONOR.Calralio.Balance.BaseClasses;
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
    using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Record;
    using PRIRONOR.Calralio.Style.Controls;
    using PRIRONOR.Calralio.Balance.Properties;
    using Properties;

    /// <summary>
    /// PRIRONOR-SICS ExternalSensitivityTestActivity
    /// </summary>
    public class ExternalSensitivityTestActivity : SensitivityTestBaseActivity
    {
        /// <summary>
        /// The view model sets this true when it starts waiting for the defaults, and ResetInternal
        /// sets it false as its last step, which ends that wait.
        /// </summary>
        public bool WaitForResetDefaults { get; set; }

        public bool WaitForResetDefaultsNotRequired { get; set; }

        public override SensitivityTestBaseSettings Settings
        {
            // Created lazily, so the casts to ExternalSensitivityTestSettings elsewhere depend on
            // BaseSettings holding that type.
            get { return BaseSettings ?? (BaseSettings = new ExternalSensitivityTestSettings()); }
        }

        public ExternalSensitivityTestActivity(
            IRecordService recordService,
            IBalance balance, 
            IBalanceModeManager balanceModeManager, 
            ICore core, 
            IWeightProvider weightProvider, 
            ITestSpecificationProvider testSpecificationProvider) :
            base(recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider)
        {
        }

        /// <summary>
        /// Initializes the test specification.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellationToken token.
        /// </param>
        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // The specification comes from the SELDEVEX specification provider. Capacities, unit and
            // default weights all derive from it.
            Settings.Specification = await ((ITestSpecificationProvider)TestSpecificationProvider).GetSensitivityTestSpecification(cancellationToken);
        }

        /// <summary>
        /// Called when [initialize reset].
        /// </summary>
        protected override void OnInitializeReset()
        {
            ResetInternal();
            // ResetInternal leaves this flag true, so lowering it here means a later view-model
            // reset waits for the defaults again.
            WaitForResetDefaultsNotRequired = false;
        }

        /// <summary>
        /// Reset activity to reset values.
        /// </summary>
        protected override void ResetInternal()
        {
            WaitForResetDefaultsNotRequired = true;
            PendingIssueProvider.ClearIssues();
            ((ExternalSensitivityTestSettings)Settings).ResetToDefaults();
            SensitivityTestResult.Reset(Weight.Zero);
            Result = ExecutorResult.Pending;
            ErrorState = ErrorState.None;
            WaitForResetDefaults = false;
        }
    }
}
