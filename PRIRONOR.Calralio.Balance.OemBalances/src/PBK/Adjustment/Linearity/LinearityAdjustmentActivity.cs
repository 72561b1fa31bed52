/*
 * Linearity adjustment activity that reads the balance's definition unit into the adjustment after
 * base initialization. Every exception is caught, so a failed or cancelled read sets Unit.None and
 * logs only the exception message, and initialization still completes.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Linearity
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity;
    using PRIRONOR.Calralio.Balance.Specification;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Record;

    public class LinearityAdjustmentActivity : LinearityBaseAdjustmentActivity
    {
        public LinearityAdjustmentActivity(ILinearityAdjustment adjustment, ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights, ICore core, IBalanceModeManager balanceModeManager, IRecordService recordService, IBalance balance, IEventNotifier eventNotifier)
            : base(adjustment, testSpecificationProvider, builtInWeights, core, balanceModeManager, recordService, balance, eventNotifier)
        {
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            // The query is awaited inside the try, so both its exceptions and a cancellation
            // through cancellationToken lead to the fallback below.
            try
            {
                ((ILinearityAdjustment)this.Adjustment).DefinitionUnit = await this.Balance.GetDefinitionUnitAsync(cancellationToken);
            }
            catch (Exception e)
            {
                ((ILinearityAdjustment)this.Adjustment).DefinitionUnit = Unit.None;
                Logger.Error(e.Message);
            }
        }
    }
}
