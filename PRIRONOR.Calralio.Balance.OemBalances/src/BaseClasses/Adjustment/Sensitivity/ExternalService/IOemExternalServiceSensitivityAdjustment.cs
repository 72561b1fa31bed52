namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService
{
    using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;

    /// <summary>
    /// The external service sensitivity adjustment of these balances (see ExternalServiceSensitivityBaseAdjustment).
    /// </summary>
    public interface IOemExternalServiceSensitivityAdjustment : IExtServiceSensitivityAdjustment
    {
    }
}
