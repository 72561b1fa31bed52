/*
 * Sets up the external-user sensitivity activity for SELDEVEX balances. The constructor passes the
 * base dependencies on and then requires a weight provider. Settings are created on the first read
 * and reused after that. The specification is loaded from the SELDEVEX provider into those
 * settings.
 */
using PRIRONOR.Calralio.Balance.OemBalances.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Sensitivity.ExternalUser
{
    /// <summary>
    /// External-user sensitivity activity for SELDEVEX balances; it requires a weight provider in
    /// addition to the base dependencies.
    /// </summary>
    public class ExternalUserSensitivityAdjustmentActivity : ExternalUserSensitivityAdjustmentBaseActivity
    {
        /// <summary>
        /// Set once in the constructor, and never null once construction succeeds.
        /// </summary>
        protected readonly IWeightProvider WeightProvider;

        public override Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentSettings Settings
        {
            // The _settings field is filled on the first read, so later reads and base code see
            // the same object.
            get { return _settings ?? (_settings = new ExternalSensitivityAdjustmentSettings()); }
        }

        public ExternalUserSensitivityAdjustmentActivity(IBalance balance, IExternalUserSensitivityAdjustment adjustment, IBalanceModeManager balanceModeManager,
            OemBalances.SELDEVEX.Specification.ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core, IWeightProvider weightProvider)
            : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
            // This check runs after the base constructor, because the base(...) call is evaluated
            // first.
            if (weightProvider == null)
            {
                throw new ArgumentNullException("weightProvider");
            }

            WeightProvider = weightProvider;
        }

        /// <summary>
        /// Loads the SELDEVEX sensitivity specification into the lazily created settings.
        /// </summary>
        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // Reading Settings here makes sure the settings object exists before the specification
            // is assigned to it.
            var settings = Settings;
            // The cast throws InvalidCastException if the stored provider is not the SELDEVEX
            // type.
            settings.Specification = await ((OemBalances.SELDEVEX.Specification.ITestSpecificationProvider)_testSpecificationProvider).GetSensitivityAdjustmentSpecification(cancellationToken);
        }
    }
}
