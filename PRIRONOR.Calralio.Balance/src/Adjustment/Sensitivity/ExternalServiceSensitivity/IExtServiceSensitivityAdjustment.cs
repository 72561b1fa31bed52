using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity
{
    /// <summary>
    /// The external weight sensitivity adjustment in service mode that the balance runs.
    /// </summary>
    public interface IExtServiceSensitivityAdjustment : ISensitivityAdjustmentBase
    {
    }
}
