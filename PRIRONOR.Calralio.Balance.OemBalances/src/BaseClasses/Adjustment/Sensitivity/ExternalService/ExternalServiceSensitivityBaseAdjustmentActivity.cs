namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService
{
    using System;
    using System.Threading;
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
    using PRIRONOR.Calralio.Balance.Properties;
    using PRIRONOR.Calralio.Balance.Specification;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Logging;
    using PRIRONOR.Calralio.Record;

    /// <summary>
    /// The base implementation of a service sensitivity adjustment activity.
    /// This class can be used for service sensitivity adjustment where an external service/device is responsible for communicating with the balance and adjusting it
    /// </summary>
    public abstract class ExternalServiceSensitivityBaseAdjustmentActivity : ExternalSensitivityAdjustmentActivityBase
    {
        /// <summary>
        /// A single logger is shared by all instances of this activity.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Gets the name of this activity.
        /// </summary>
        public override string Name
        {
            get { return Text.ExternalServiceSensitivityAdjustment; }
        }

        /// <summary>
        /// Gets a value indicating whether UsingConventional.
        /// </summary>
        public override bool UsingConventional
        {
            get { return true; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalServiceSensitivityBaseAdjustmentActivity"/> class.
        /// </summary>
        /// <param name="balance">
        /// The balance to execute the service sensitivity adjustment on.
        /// </param>
        /// <param name="adjustment">
        /// The sensitivity adjustment
        /// </param>
        /// <param name="balanceModeManager">
        /// The balance mode manager used for changing balance modes during the run of the service sensitivity.
        /// </param>
        /// <param name="testSpecificationProvider">
        /// The test specifications.
        /// </param>
        /// <param name="recordService">
        /// The record service.
        /// </param>
        /// <param name="core">
        /// The core.
        /// </param>
        public ExternalServiceSensitivityBaseAdjustmentActivity(
            IBalance balance,
            IOemExternalServiceSensitivityAdjustment adjustment,
            IBalanceModeManager balanceModeManager,
            ITestSpecificationProvider testSpecificationProvider,
            IRecordService recordService,
            ICore core)
            : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
        }

        /// <summary>
        /// The on initialize async.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        protected override async System.Threading.Tasks.Task OnInitializeAsync(System.Threading.CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                // If the balance cannot report its definition unit, grams are used so the
                // adjustment can still convert the reference weight.
                this.Settings.SetDefinitionUnit(await this.Balance.GetDefinitionUnitAsync(cancellationToken));
            }
            catch
            {
                this.Settings.SetDefinitionUnit(Unit.G);
            }

            // The cast fails when the injected adjustment does not derive from
            // ExternalServiceSensitivityBaseAdjustment. The error is only logged, and the
            // adjustment keeps its previous DefinitionUnit.
            try
            {
                ((ExternalServiceSensitivityBaseAdjustment)this.Adjustment).DefinitionUnit = this.Settings.DefinitionUnit;
            }
            catch (Exception exception)
            {
                Logger.Error(exception.Message);
            }
        }

        /// <summary>
        /// The run async.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        protected override async System.Threading.Tasks.Task RunAsync(CancellationToken cancellationToken)
        {
            // This state is set before the mode switch, so the UI already shows progress while the
            // balance changes mode.
            this.State = SensitivityAdjustmentState.AwaitingExternalService;

            try
            {
                await this.BalanceModeManager.EnsureModeAsync(
                    BalanceMode.Service,
                    state =>
                    {
                        // The callback state None means the switch to service mode is still under
                        // way; any other state means the previous mode is being restored.
                        this.State = state == BalanceModeManagerState.None
                            ? SensitivityAdjustmentState.SwitchingToServiceMode
                            : SensitivityAdjustmentState.RestoringPreviousBalanceMode;
                    },
                    cancellationToken);
            }
            catch (Exception exception)
            {
                this.State = SensitivityAdjustmentState.Fail;
                // A cancellation only marks the state as Fail, while any other error also records
                // a service software failure. Both are rethrown.
                if (!(exception is OperationCanceledException))
                {
                    this.ErrorState = ErrorState.ServiceSoftwareCheckFailed;
                }

                throw;
            }

            // The base run starts only after the balance is confirmed to be in service mode.
            await base.RunAsync(cancellationToken);
        }
    }
}
