/*
 * Change-notifying settings for a sensitivity test. It has the same weight and remark members as
 * the external sensitivity adjustment settings, but no SetNewReferenceWeight and no definition
 * unit.
 */
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test
{
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// ISensitivityTestBaseSettings Interface
    /// </summary>
    public interface ISensitivityTestBaseSettings : INotifyPropertyChanged
    {
        Unit MeasurementUnit { get; }
        WeightClass WeightClass { get; set; }
        Weight ReferenceWeight { get; set; }
        Weight ConventionalWeight { get; set; }
        Weight Tolerance { get; set; }
        string Remarks { get; set; }

        bool HasModifications { get; }
    }
}
