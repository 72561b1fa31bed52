/*
 * Change-notifying settings for an external sensitivity adjustment, holding the weight class, the
 * reference, conventional and tolerance weights, and remarks. The reference weight and the
 * definition unit can be changed both through setters and through their own Set methods, while
 * MeasurementUnit and HasModifications are read-only.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity
{
    using System.ComponentModel;

    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// IExternalSensitivityAdjustmentSettings Interface
    /// </summary>
    public interface IExternalSensitivityAdjustmentSettings : INotifyPropertyChanged
    {
        Unit MeasurementUnit { get; }
        WeightClass WeightClass { get; set; }
        Weight ReferenceWeight { get; set; }
        Weight ConventionalWeight { get; set; }
        Weight Tolerance { get; set; }
        string Remarks { get; set; }

        bool HasModifications { get; }

        void SetNewReferenceWeight(Weight newReferenceWeight);

        Unit DefinitionUnit { get; set; }

        void SetDefinitionUnit(Unit unit);
    }
}
