namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity
{
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// A linearity adjustment run with a reference weight the activity sets before it starts.
    /// </summary>
    public interface ILinearityBaseAdjustment : PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.ILinearityAdjustment
    {
        Weight ReferenceWeight { get; set; }
    }
}
