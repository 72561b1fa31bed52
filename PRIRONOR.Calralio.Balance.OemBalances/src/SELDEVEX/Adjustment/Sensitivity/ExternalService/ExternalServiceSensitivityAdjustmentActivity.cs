/*
 * Supplies the SELDEVEX part of the external-service sensitivity adjustment flow. The constructor
 * takes the SELDEVEX specification provider, and initialization stores the sensitivity adjustment
 * specification from that provider on a settings object created on first access.
 */
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Sensitivity.ExternalService
{
    /// <summary>
    /// External-service sensitivity activity for SELDEVEX balances, with lazily created settings.
    /// </summary>
    public class ExternalServiceSensitivityAdjustmentActivity : ExternalServiceSensitivityBaseAdjustmentActivity
    {
        /// <summary>
        /// The first read creates the settings and keeps them in _settings, so every later read
        /// returns that same instance and never null.
        /// </summary>
        public override Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentSettings Settings
        {
            get { return _settings ?? (_settings = new ExternalSensitivityAdjustmentSettings()); }
        }

        /// <summary>
        /// Only the SELDEVEX provider type is accepted here, which is what the cast during
        /// specification loading depends on.
        /// </summary>
        public ExternalServiceSensitivityAdjustmentActivity(IBalance balance, IOemExternalServiceSensitivityAdjustment adjustment, IBalanceModeManager balanceModeManager,
            OemBalances.SELDEVEX.Specification.ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core)
            : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
        }

        /// <summary>
        /// Loads the SELDEVEX sensitivity specification, the same one the external user step uses.
        /// </summary>
        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // Reading Settings here creates the settings if needed, so the specification is never
            // assigned to a null object.
            var settings = Settings;
            settings.Specification = await ((OemBalances.SELDEVEX.Specification.ITestSpecificationProvider)_testSpecificationProvider).GetSensitivityAdjustmentSpecification(cancellationToken);
        }
    }
}
