/*
 * Configures the external user sensitivity activity for this module and reports UsingConventional
 * as true. Its settings are created on first access as the OEM external-user settings type and
 * cached, so later reads return the same instance. The run and everything else come from the base
 * activity.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalUser
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
    using PRIRONOR.Calralio.Balance.OemBalances.Adjustment.Sensitivity.ExternalUser;
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser;
    using PRIRONOR.Calralio.Balance.Specification;

    public class ExternalUserSensitivityJalratoAdjustmentActivity : ExternalUserSensitivityAdjustmentBaseActivity
    {
        public override Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentSettings Settings => this._settings ?? (this._settings = new BaseClasses.Adjustment.Sensitivity.ExternalUser.ExternalSensitivityAdjustmentSettings());

        public override bool UsingConventional => true;

        public ExternalUserSensitivityJalratoAdjustmentActivity(IBalance balance, IExternalUserSensitivityAdjustment adjustment, IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, Calralio.Record.IRecordService recordService, ICore core)
            : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
        }
    }
}
