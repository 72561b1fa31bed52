namespace PRIRONOR.Calralio.Balance.OemBalances.Adjustment.Sensitivity.ExternalUser
{
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser;

    /// <summary>
    /// The external user sensitivity adjustment of these balances.
    /// </summary>
    public interface IExternalUserSensitivityAdjustment : IOemExtUserSensitivityBaseAdjustment
    {
    }
}
