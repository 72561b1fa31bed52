namespace PRIRONOR.Calralio.Balance.BaseClasses.Standard
{
    using System.ComponentModel;

    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// IStandardAdjustmentBaseSettings Interface
    /// </summary>
    //Extend the interface to strict types in extensions.
    //Additional properties in extensions specific to the extension, keep in the extension.
    public interface IStandardAdjustmentBaseSettings : INotifyPropertyChanged
    {
        Unit MeasurementUnit { get; }
        /// <summary>
        /// The weight class is held as a string here, while the sensitivity settings use the
        /// WeightClass type.
        /// </summary>
        string WeightClassString { get; set; }
        Weight ReferenceWeight { get; }

        Weight ConventionalWeight { get; set; }
        
        /// <summary>
        /// NumberOfInternalWeights is read-only here, whereas the internal repeatability settings
        /// can set it.
        /// </summary>
        int NumberOfInternalWeights { get; }
        
        string Remarks { get; }
        bool HasModifications { get; }
        bool DisplayReady { get; set; }
    }
}
