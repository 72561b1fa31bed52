namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Linearity
{
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity;
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// The linearity adjustment of these balances: its reference weight is sent in the balance's definition unit.
    /// </summary>
    public interface ILinearityAdjustment : ILinearityBaseAdjustment
    {
        Unit DefinitionUnit { get; set; }
    }
}
