namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Standard;
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// The standard adjustment of these balances: the reference weight is sent in the balance's definition unit.
    /// </summary>
    public interface IOemStandardBaseAdjustment : IStandardAdjustmentBase
    {
        Unit DefinitionUnit { get; set; }
    }
}
