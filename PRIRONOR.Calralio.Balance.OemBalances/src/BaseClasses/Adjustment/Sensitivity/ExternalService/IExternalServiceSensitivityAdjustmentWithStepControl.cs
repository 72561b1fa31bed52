namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService
{
    using System.Threading.Tasks;

    /// <summary>
    /// An external service sensitivity adjustment that pauses between its steps until the operator continues it.
    /// </summary>
    public interface IExternalServiceSensitivityAdjustmentWithStepControl : IOemExternalServiceSensitivityAdjustment
    {
        bool IsWaitingToContinue { get; }

        Task Continue();

        void Initialize();
    }
}
