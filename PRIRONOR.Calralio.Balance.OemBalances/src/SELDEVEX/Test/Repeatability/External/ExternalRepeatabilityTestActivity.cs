using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Repeatability.External
{
    /// <summary>
    /// Implements the External Repeatability Test Activity.
    /// </summary>
    public class ExternalRepeatabilityTestActivity : ExternalRepeatabilityBaseTestActivity
    {
        private static readonly ILogger Logger = new Logger();

        private readonly ICore _core;

        /// <summary>
        /// Flag set while the view model waits for the settings to be reset to their defaults
        /// </summary>
        public bool WaitForResetDefaults { get; set; } = false;

        /// <summary>
        /// Flag to indicate that the settings were already reset, so no waiting is required
        /// </summary>
        public bool WaitForResetDefaultsNotRequired { get; set; } = false;

        /// <summary>
        /// The Repeat Test Settings
        /// </summary>
        public override RepeatabilityBaseSettings RepeatTestSettings => ActivityTestSettings ?? (ActivityTestSettings = new ExternalRepeatabilityTestSettings());

        /// <summary>
        /// The provider must be the SELDEVEX TestSpecificationProvider, since the cast to that class
        /// throws InvalidCastException for any other implementation.
        /// </summary>
        public ExternalRepeatabilityTestActivity(
                                        IRecordService recordService,
                                        IBalance balance,
                                        IBalanceModeManager balanceModeManager,
                                        IWeightProvider weightProvider,
                                        Specification.ITestSpecificationProvider testSpecificationProvider,
                                        ICore core)
                : base(recordService, balance, balanceModeManager, weightProvider, (PRIRONOR.Calralio.Balance.Specification.ITestSpecificationProvider)(Specification.TestSpecificationProvider)testSpecificationProvider, core)
        {

            _core = core ?? throw new ArgumentNullException(nameof(core));
        }

        /// <summary>
        /// <see cref="BaseClasses.Repeatability.External.ExternalRepeatabilityBaseTestActivity.OnInitializeSpecificationAsync"/>
        /// </summary>
        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            ExternalRepeatTestSettings.Specification = await ((Specification.ITestSpecificationProvider)TestSpecificationProvider).GetRepeatabilityTestSpecification(cancellationToken);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {

            // The test can only be initialized while a device is connected.
            if (_core.CoreState != CoreState.DeviceConnected)
                throw new ConnectionRequiredException();

            try
            {
                await OnInitializeSpecificationAsync(cancellationToken);
            }
            catch (UnsupportedUnitException exception)
            {
                // A unit the application does not support stops initialization, while any other
                // specification error is logged and also stops initialization.
                throw new InvalidOperationException(Properties.Text.UnitDefinedInDsmNotSupported, exception);
            }
            catch(Exception e)
            {
                Logger.Info(e.Message);
                throw;
            }

            // The defaults are reset before base initialization, so the settings start from the
            // specification that was just loaded.
            OnInitializeReset();
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// <see cref="BaseClasses.Repeatability.TestActivity.OnInitializeReset"/>
        /// </summary>
        protected override void OnInitializeReset()
        {
            ResetInternal();
            // Clears the flag again after the reset, because no view model waits during
            // initialization.
            WaitForResetDefaultsNotRequired = false;
        }

        /// <summary>
        /// <see cref="BaseClasses.Repeatability.TestActivity.ResetInternal"/>
        /// </summary>
        protected override void ResetInternal()
        {
            PreResetInternal();
            RepeatTestResult.Reset(Weighing.Weight.Zero, RepeatTestSettings.NumberOfTestsRequested);
            // This flag is set before ResetToDefaults, so a view model that checks it after the
            // reset skips its wait loop.
            WaitForResetDefaultsNotRequired = true;
            RepeatTestSettings.ResetToDefaults();
            // Clearing this flag releases a view model that is spinning while it waits for the
            // reset.
            WaitForResetDefaults = false;
        }
    }
}
