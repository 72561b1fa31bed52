namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity
{
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// A linearity adjustment that pauses between its steps until the operator continues it.
    /// </summary>
    public interface ILinearityAdjustmentWithStepControl : ILinearityBaseAdjustment
    {
        Unit DefinitionUnit { get; set; }

        bool IsWaitingToContinue { get; }

        Task Continue();

        void Initialize();
    }
}
