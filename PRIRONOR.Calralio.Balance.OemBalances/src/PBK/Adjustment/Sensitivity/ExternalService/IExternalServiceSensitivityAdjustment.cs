namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Sensitivity.ExternalService
{
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService;

    /// <summary>
    /// The external service sensitivity adjustment of these balances.
    /// </summary>
    public interface IExternalServiceSensitivityAdjustment : IOemExternalServiceSensitivityAdjustment
    {
    }
}
