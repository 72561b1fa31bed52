namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Linearity
{
    using System.Threading;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
    using PRIRONOR.Calralio.Balance.Specification;

    /// <summary>
    /// Passes its dependencies straight to the shared linearity activity; behaviour comes from the
    /// base.
    /// </summary>
    public class LinearityJalratoAdjustmentActivity : LinearityBase2AdjustmentActivity
    {
        public LinearityJalratoAdjustmentActivity(ILinearityAdjustment adjustment, ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights, ICore core, IBalanceModeManager balanceModeManager, Calralio.Record.IRecordService recordService, IBalance balance, IEventNotifier eventNotifier)
            : base(adjustment, testSpecificationProvider, builtInWeights, core, balanceModeManager, recordService, balance, eventNotifier)
        {
        }

        /// <summary>
        /// An adjustment that loads a reference weight (TORDEVIO's) is handed the linearity specification's maximum
        /// capacity before each run, as the OEM linearity screens hand it on.
        /// </summary>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            var adjustment = Adjustment as OemBalances.Adjustment.Linearity.ILinearityAdjustment;
            if (adjustment != null)
            {
                adjustment.ReferenceWeight = (await TestSpecificationProvider.GetLinearitySpecification(cancellationToken)).MaxCapacity;
            }

            await base.RunAsync(cancellationToken);
        }
    }
}
