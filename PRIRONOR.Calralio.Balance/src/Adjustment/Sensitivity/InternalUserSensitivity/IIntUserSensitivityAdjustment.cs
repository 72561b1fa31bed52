using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity
{
    /// <summary>
    /// The built-in weight sensitivity adjustment in user mode that the balance runs.
    /// </summary>
    public interface IIntUserSensitivityAdjustment : ISensitivityAdjustmentBase
    {
    }
}
