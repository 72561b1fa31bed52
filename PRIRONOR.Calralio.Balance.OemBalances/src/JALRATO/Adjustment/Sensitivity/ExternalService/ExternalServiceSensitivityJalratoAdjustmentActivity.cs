/*
 * Drives the external service sensitivity adjustment from the activity side. Initialisation fixes
 * the unit that the reference weight is defined in, and each run puts the balance in service mode
 * before handing over to the base run. The definition unit is read from the balance and copied
 * into the adjustment when that adjustment is an OEM service adjustment. During the mode switch,
 * State follows the mode manager's callback, moving to a completed or failed switch state. A
 * failed switch resets State to Waiting and rethrows.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalService
{
    using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
    using PRIRONOR.Calralio.Balance.Properties;
    using PRIRONOR.Calralio.Balance.Specification;
    using PRIRONOR.Calralio.Balance.Weighing;
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public class ExternalServiceSensitivityJalratoAdjustmentActivity : ExternalSensitivityAdjustmentActivityBase
    {
        public override string Name => Text.ExternalServiceSensitivityAdjustment;

        public ExternalServiceSensitivityJalratoAdjustmentActivity(IBalance balance, IExtServiceSensitivityAdjustment adjustment, IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, Calralio.Record.IRecordService recordService, ICore core)
            : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                Settings.SetDefinitionUnit(await this.Balance.GetDefinitionUnitAsync(cancellationToken));
            }
            catch
            {
                Settings.SetDefinitionUnit(Unit.Gram);
            }

            // An OEM module's adjustment sends the reference weight in the unit the settings read.
            if (Adjustment is BaseClasses.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityBaseAdjustment oemAdjustment)
                oemAdjustment.DefinitionUnit = Settings.DefinitionUnit;
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = SensitivityAdjustmentState.DiscriminatingTest;

            try
            {
                await BalanceModeManager.EnsureModeAsync(BalanceMode.Service, (BalanceModeManagerState state) => { State = (state == BalanceModeManagerState.BalanceInServiceMode) ? SensitivityAdjustmentState.SwitchingToServiceModeCompleted : SensitivityAdjustmentState.SwitchingToServiceModeFailed; }, cancellationToken);
            }
            catch (Exception ex)
            {
                State = SensitivityAdjustmentState.Waiting;
                // Cancellation leaves ErrorState untouched, so a user abort isn't reported as a
                // mode-switch error. The exception is rethrown in both cases, and the base run
                // never starts.
                if (!(ex is OperationCanceledException))
                    ErrorState = ErrorState.SwitchingTestMode;
                throw;
            }

            await base.RunAsync(cancellationToken);
        }

        public override bool UsingConventional => true;
    }
}
