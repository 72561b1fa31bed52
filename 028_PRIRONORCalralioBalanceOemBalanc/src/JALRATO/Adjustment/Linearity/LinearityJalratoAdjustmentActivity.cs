namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Linearity
{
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
    }
}
