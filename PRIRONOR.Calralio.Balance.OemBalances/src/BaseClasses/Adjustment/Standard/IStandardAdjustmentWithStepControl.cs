namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard
{
    using System.Threading.Tasks;

    /// <summary>
    /// A standard adjustment that pauses between its steps until the operator continues it.
    /// </summary>
    public interface IStandardAdjustmentWithStepControl : IOemStandardBaseAdjustment
    {
        bool IsWaitingToContinue { get; }

        Task Continue();

        void Initialize();
    }
}
