namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Standard
{
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard;

    /// <summary>
    /// The standard adjustment of these balances; it also serves the base part's standard adjustment activity.
    /// </summary>
    public interface IStandardAdjustment : IOemStandardBaseAdjustment, Calralio.Balance.Adjustment.Standard.StandardAdjustment.IStandardAdjustment
    {
    }
}
