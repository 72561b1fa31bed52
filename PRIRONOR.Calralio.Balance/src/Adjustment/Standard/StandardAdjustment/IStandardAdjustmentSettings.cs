using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment
{
    /// <summary>
    ///     Settings required and used by the standard adjustment.
    /// </summary>
    public interface IStandardAdjustmentSettings : INotifyPropertyChanged
    {
        /// <summary>
        ///     The <see cref="Unit" /> of the
        ///     <see cref="Weight.Value" /> property of the <see cref="ReferenceWeight" />.
        /// </summary>
        Unit MeasurementUnit { get; }

        /// <summary>
        ///     Returns the name of the class of the reference weight.
        ///     The name of the class is added to the standard adjustment report.
        /// </summary>
        /// <remarks>
        ///     Setting is advanced.
        /// </remarks>
        string WeightClassString { get; set; }

        /// <summary>
        ///     Weight value determined by the reference algorithm executor.
        ///     If no reference algorithm executor is available or the reference
        ///     algorithm executor fails, the conventional weight value is returned.
        ///     If this item is updated, a sensitivity adjustment should be
        ///     performed after storing the new setting into the device.
        /// </summary>
        Weight ReferenceWeight { get; }

        /// <summary>
        ///     Weight determined according to the physical device rule.
        /// </summary>
        Weight ConventionalWeight { get; set; }

        /// <summary>
        ///     The number of internal weights to be used during the sensitivity adjustment. Valid values are 1 and 2.
        /// </summary>
        int NumberOfInternalWeights { get; }

        /// <summary>
        ///     User defined remarks.
        /// </summary>
        string Remarks { get; }

        /// <summary>
        /// The properties that have been modified through the Application UI and not from the device. This information is used when performing the adjustment in the end to update only the modified properties.
        /// </summary>
        bool HasModifications { get; }
        /// <summary>
        /// Flag that  indicate to adjustment extension that the user should or should not manually adjust the balance display.
        /// This flag should be charged with a value selectable by user through  global.settings StandardAdj entery.
        /// </summary>
        bool DisplayReady { get; set; }
    }
}
