/*
 * Extends the standard adjustment activity so that, after base initialization, the balance's
 * definition unit is read and stored on both the adjustment and its standard settings. A failed
 * read falls back to Unit.None and logs the error instead of failing initialization. Every
 * exception is caught, so a cancelled read also falls back.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.Balance.BaseClasses.Standard;
    using PRIRONOR.Calralio.Balance.Specification;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Logging;
    using PRIRONOR.Calralio.Record;

    public abstract class OemStandardAdjustmentBaseActivity : StandardAdjustmentBaseActivity
    {
        private static readonly ILogger Logger = new Logger();

        public OemStandardAdjustmentBaseActivity(
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            IOemStandardBaseAdjustment adjustment,
            ITestSpecificationProvider testSpecificationProvider,
            IRecordService recordService,
            IBuiltInWeights builtInWeights,
            ICore core)
            : base(
                  balance,
                  balanceModeManager,
                  adjustment,
                  testSpecificationProvider,
                  recordService,
                  builtInWeights,
                  core)
        {
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            Unit definitionUnit;
            try
            {
                definitionUnit = await this.Balance.GetDefinitionUnitAsync(cancellationToken);
            }
            catch (Exception e)
            {
                definitionUnit = Unit.None;
                Logger.Error(e);
            }

            ((IOemStandardBaseAdjustment)this.Adjustment).DefinitionUnit = definitionUnit;
            ((PBK.Adjustment.Standard.IStandardAdjustmentSettings)this.StandardSettings).DefinitionUnit = definitionUnit;
            // The reset follows both assignments, so it runs with the unit just stored rather than
            // with a value from before initialization.
            this.StandardSettings.ResetMeasurementUnitToDefault();
        }
    }
}
