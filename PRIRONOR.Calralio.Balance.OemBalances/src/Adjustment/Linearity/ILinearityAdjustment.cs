namespace PRIRONOR.Calralio.Balance.OemBalances.Adjustment.Linearity
{
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// A linearity adjustment that loads the reference weight the activity sets before it starts.
    /// </summary>
    public interface ILinearityAdjustment : PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.ILinearityAdjustment
    {
        Weight ReferenceWeight { get; set; }
    }
}
