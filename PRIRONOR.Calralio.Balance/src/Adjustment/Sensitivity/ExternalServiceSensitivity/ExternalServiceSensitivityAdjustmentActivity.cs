/*
 * Runs an external service sensitivity adjustment on top of the shared base activity, adding steps
 * around its run and initialization. RunAsync marks the settings as confirmed and asks the
 * adjustment to ensure its mode before handing control to the base run. If that step fails, the
 * base run never starts. OnInitializeAsync completes the base initialization first and then copies
 * the balance's definition unit into the settings. UsingConventional always reports true.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity
{
    public class ExternalServiceSensitivityAdjustmentActivity : ExternalSensitivityAdjustmentActivityBase
    {
        public override string Name => Properties.Text.ExternalServiceSensitivityAdjustment;

        public ExternalServiceSensitivityAdjustmentActivity(IBalance balance, IExtServiceSensitivityAdjustment adjustment,
            IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider,
            IRecordService recordService, ICore core) :
            base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // State is set before the mode switch, so observers already see a confirmed run while
            // EnsureModeAsync is awaited.
            State = SensitivityAdjustmentState.SettingsConfirmed;

            try
            {
                await Adjustment.EnsureModeAsync(cancellationToken);
            }
            catch (Exception ex)
            {
                // Any failure, cancellation included, returns State to Activated. Only failures
                // other than cancellation are reported as InstrumentBusy, and the exception is
                // rethrown, so the base run is skipped.
                State = SensitivityAdjustmentState.Activated;
                if (!(ex is OperationCanceledException))
                    ErrorState = ErrorState.InstrumentBusy;

                throw;
            }

            await base.RunAsync(cancellationToken);
        }


        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            try
            {
                var unitDefinition = await Balance.GetDefinitionUnitAsync(cancellationToken);
                Settings.SetDefinitionUnit(unitDefinition);
            }
            catch
            {
                // Any failure while reading the unit, cancellation included, falls back to grams
                // instead of failing initialization.
                Settings.SetDefinitionUnit(Unit.Gram);
            }
        }

        public override bool UsingConventional => true;
    }
}
