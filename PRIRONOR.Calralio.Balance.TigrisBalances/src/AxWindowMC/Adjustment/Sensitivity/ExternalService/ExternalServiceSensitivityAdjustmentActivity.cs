/*
 * Subclass of the shared service-run sensitivity adjustment that changes only the settings object.
 * Settings supplies this family's ExternalSensitivityAdjustmentSettings, whose setters reject
 * reference and conventional weights outside 30 % to 100 % of capacity. The constructor passes
 * every dependency unchanged to the base activity, so the steps of the run stay those of the base.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalService;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalService
{
  /// <summary>
  /// Service-run sensitivity adjustment for this balance family, using the 30 % to 100 % capacity
  /// settings.
  /// </summary>
  public class ExternalServiceSensitivityAdjustmentActivity : PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityAdjustmentActivity
  {
    /// <summary>
    /// Created lazily so every access shares one validated settings instance.
    /// </summary>
    public override PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentSettings Settings => this._settings ??= new ExternalSensitivityAdjustmentSettings();
    
    /// <summary>
    /// The adjustment parameter is typed to the shared AxMxUmx adjustment, so this family reuses
    /// that measuring logic unchanged.
    /// </summary>
    public ExternalServiceSensitivityAdjustmentActivity(IBalance balance, Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityAdjustment adjustment, IBalanceModeManager balanceModeManager,
      ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core)
      : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
    {
    }
  }
}
