namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Standard
{
    /// <summary>
    /// The standard adjustment screen of the balance base, for the laboratory balances' activity.
    /// </summary>
    public class StandardAdjustmentActivityView : Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivityView
    {
    }
}
