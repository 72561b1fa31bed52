namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity
{
    using PRIRONOR.Calralio.Balance.Specification;

    /// <summary>
    /// The linearity adjustment settings an activity shows: assigning the specification resets them to its defaults.
    /// </summary>
    public interface ILinearityAdjustmentSettings
    {
        ILinearitySpecification Specification { get; set; }
    }
}
