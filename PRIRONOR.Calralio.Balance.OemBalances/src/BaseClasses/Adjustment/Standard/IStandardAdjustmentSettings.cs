namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Standard
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Standard;
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// The standard adjustment settings of these balances: their measurement unit defaults to the balance's definition unit
    /// (in this folder because the OEM standard adjustment activity of the base classes sets it).
    /// </summary>
    public interface IStandardAdjustmentSettings : IStandardAdjustmentBaseSettings
    {
        Unit DefinitionUnit { get; set; }
    }
}
