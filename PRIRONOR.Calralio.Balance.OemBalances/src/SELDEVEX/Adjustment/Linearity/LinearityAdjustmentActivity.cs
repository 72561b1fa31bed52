/*
 * Supplies the SELDEVEX-specific pieces of the shared linearity adjustment flow. Initialization
 * runs the base first, then gives the adjustment the balance's definition unit, or Unknown if
 * reading it fails. The specification is loaded from the SELDEVEX provider into
 * LinearityAdjustmentSettings. The test weight unit and the reference weight are both read from
 * that specification, so those hooks assume OnInitializeSpecificationAsync has already filled it.
 */
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Linearity
{
    /// <summary>
    /// Linearity adjustment activity for SELDEVEX balances; it fills the shared linearity flow with the
    /// SELDEVEX specification, unit and reference weight.
    /// </summary>
    public class LinearityAdjustmentActivity : LinearityBaseAdjustmentActivity
    {
        public LinearityAdjustmentActivity(PBK.Adjustment.Linearity.ILinearityAdjustment adjustment, SELDEVEX.Specification.ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights, ICore core, IBalanceModeManager balanceModeManager, Calralio.Record.IRecordService recordService, IBalance balance, IEventNotifier eventNotifier) :
            base(adjustment, testSpecificationProvider, builtInWeights, core, balanceModeManager, recordService, balance, eventNotifier)
        {
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The base initialization runs first, so the definition unit is set only after it
            // completes.
            await base.OnInitializeAsync(cancellationToken);

            // Any failure to read the unit is logged and replaced with Unknown, so initialization
            // carries on instead of failing.
            try
            {
                var definitionUnit = await Balance.GetDefinitionUnitAsync(cancellationToken);
                ((PBK.Adjustment.Linearity.ILinearityAdjustment)Adjustment).DefinitionUnit = definitionUnit;
            }
            catch (Exception ex)
            {
                ((PBK.Adjustment.Linearity.ILinearityAdjustment)Adjustment).DefinitionUnit = Weighing.Unit.Unknown;
                Logger.Error(ex.Message);
            }
        }

        protected override Task OnInitializeGetTestWeightUnitAsync(CancellationToken cancellationToken)
        {
            // Reads the unit straight from the loaded specification. Task.FromResult(0) returns a
            // task that has already completed.
            TestWeightUnit = ((LinearityAdjustmentSettings)Settings).Specification.Unit;

            return Task.FromResult(0);
        }

        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // The cast throws InvalidCastException if Settings is not the SELDEVEX
            // LinearityAdjustmentSettings type.
            var settings = (LinearityAdjustmentSettings)Settings;
            settings.Specification = await ((SELDEVEX.Specification.ITestSpecificationProvider)TestSpecificationProvider).GetLinearityAdjustmentSpecification(cancellationToken);
        }

        /// <summary>
        /// Copies the specification's reference weight onto the adjustment, through the base
        /// linearity interface.
        /// </summary>
        protected override void SetAdjustmentReferenceWeight()
        {
            ((BaseClasses.Adjustment.Linearity.ILinearityBaseAdjustment)Adjustment).ReferenceWeight =
                ((LinearityAdjustmentSettings)Settings).Specification.ReferenceWeight;
        }
    }
}
