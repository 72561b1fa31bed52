namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser
{
    using System.Threading.Tasks;

    /// <summary>
    /// An external user sensitivity adjustment that pauses between its steps until the operator continues it.
    /// </summary>
    public interface IExternalUserSensitivityAdjustmentWithStepControl : IOemExtUserSensitivityBaseAdjustment
    {
        bool IsWaitingToContinue { get; }

        Task Continue();

        void Initialize();
    }
}
