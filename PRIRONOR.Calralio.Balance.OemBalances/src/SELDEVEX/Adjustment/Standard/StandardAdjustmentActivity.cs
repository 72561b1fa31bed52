/*
 * Supplies the SELDEVEX settings object and specification loading to the OEM standard adjustment
 * base activity. StandardSettings creates its settings on first access and stores them in
 * ActivityAdjustmentSettings, so later reads share one instance. OnInitializeSpecificationAsync
 * fills that instance's Specification. CanChangeReferenceWeight then reads it, so the flag is
 * meaningful only after initialization.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Standard;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification;
using PRIRONOR.Calralio.Record;


namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Standard
{
    /// <inheritdoc cref="IOemStandardAdjustmentBaseActivity" />
    public class StandardAdjustmentActivity : OemStandardAdjustmentBaseActivity
    {
        /// <inheritdoc />
        public override StandardAdjustmentBaseSettings StandardSettings => ActivityAdjustmentSettings ?? (ActivityAdjustmentSettings = new StandardAdjustmentSettings());
        /// <summary>
        /// True only when the loaded specification carries no reference weight; the view model
        /// forwards this value unchanged.
        /// </summary>
        public bool CanChangeReferenceWeight => StandardSettings.Specification.ReferenceWeight == null;


        /// <summary>
        /// The provider passed here must implement the SELDEVEX ITestSpecificationProvider, or the
        /// cast in OnInitializeSpecificationAsync throws InvalidCastException.
        /// </summary>
        public StandardAdjustmentActivity(IBalance balance, IBalanceModeManager balanceModeManager, IStandardAdjustment adjustment, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, IBuiltInWeights builtInWeights, ICore core) :
            base(balance, balanceModeManager, adjustment, testSpecificationProvider, recordService, builtInWeights, core)
        {
        }


        protected override async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // The cast is needed because only the SELDEVEX provider interface offers the
            // adjustment-specific sensitivity specification, which uses the balance's adjustment
            // weight on fallback.
            StandardSettings.Specification = await ((ITestSpecificationProvider)_testSpecificationProvider).GetSensitivityAdjustmentSpecification(cancellationToken);
        }
    }
}
