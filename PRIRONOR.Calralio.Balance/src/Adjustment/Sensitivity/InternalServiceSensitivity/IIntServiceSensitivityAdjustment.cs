using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity
{
    /// <summary>
    /// The built-in weight sensitivity adjustment in service mode that the balance runs.
    /// </summary>
    public interface IIntServiceSensitivityAdjustment : ISensitivityAdjustmentBase
    {
    }
}
