namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalUserSensitivity
{
    /// <summary>
    /// The internal user sensitivity adjustment screen of the balance base, for the laboratory balances' activity.
    /// </summary>
    public class InternalUserSensitivityAdjustmentActivityView : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity.InternalUserSensitivityAdjustmentActivityView
    {
    }
}
