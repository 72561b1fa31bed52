using System.ComponentModel;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability
{
    /// <summary>
    ///     Repeatability settings.
    /// </summary>
    public interface IRepeatabilityBaseSettings : INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets the unit used for the weighings of the repeatability.
        /// </summary>
        Unit MeasurementUnit { get; }

        /// <summary>
        ///     The test weight used for the repeatability test.
        /// </summary>
        Weight TestWeight { get; set; }

        /// <summary>
        ///     Tolerance used for the repeatability test.
        /// </summary>
        Weight Tolerance { get; set; }

        /// <summary>
        ///     The number of tests to be executed.
        /// </summary>
        int NumberOfTestsRequested { get; set; }

        /// <summary>
        ///     The number of pretest to be executed.
        /// </summary>
        int NumberOfPretestsRequested { get; set; }

        /// <summary>
        ///     User defined remarks.
        /// </summary>
        string Remarks { get; set; }

        /// <summary>
        /// The properties that have been modified through the Application UI and not from the device. This information is used when performing the test in the end to update only the modified properties.
        /// </summary>
        bool HasModifications { get; }
    }
}
