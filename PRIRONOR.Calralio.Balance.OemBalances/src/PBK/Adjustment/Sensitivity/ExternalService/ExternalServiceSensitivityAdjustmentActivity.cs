/*
 * Sensitivity adjustment activity for the external-weight case; it adds no behavior and passes its
 * balance, adjustment, mode manager, specification provider, record service and core to the base
 * activity.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Sensitivity.ExternalService
{
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService;
    using PRIRONOR.Calralio.Balance.Specification;
    using PRIRONOR.Calralio.Record;

    public class ExternalServiceSensitivityAdjustmentActivity : ExternalServiceSensitivityBaseAdjustmentActivity
    {
        public ExternalServiceSensitivityAdjustmentActivity(
            IBalance balance,
            IExternalServiceSensitivityAdjustment adjustment,
            IBalanceModeManager balanceModeManager,
            ITestSpecificationProvider testSpecificationProvider,
            IRecordService recordService,
            ICore core)
            : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
        }
    }
}
