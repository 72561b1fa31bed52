namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser
{
    using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;

    /// <summary>
    /// The external user sensitivity adjustment of these balances (see ExternalUserSensitivityBaseAdjustment).
    /// </summary>
    public interface IOemExtUserSensitivityBaseAdjustment : IExtUserSensitivityAdjustment
    {
    }
}
