using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
{
    /// <summary>
    ///     Settings required and used by the eccentricity executor.
    /// </summary>
    public interface IEccentricityBaseSettings : INotifyPropertyChanged, ITestBaseSettings
    {
        /// <summary>
        ///     The <see cref="Unit" /> of the
        ///     <see cref="TestWeight" />
        ///     and <see cref="Tolerance" /> properties.
        /// </summary>
        Unit MeasurementUnit { get; }

        /// <summary>
        ///     The weight used for the eccentricity test.
        /// </summary>
        Weight TestWeight { get; set; }

        /// <summary>
        ///     The value used as tolerance.
        /// </summary>
        Weight Tolerance { get; set; }

        /// <summary>
        ///     Number of tests requested.
        /// </summary>
        int NumberOfTestsRequested { get; set; }

        /// <summary>
        ///     User defined remarks.
        /// </summary>
        string Remarks { get; set; }

        /// <summary>
        /// The properties that have been modified through the Application UI and not from the device. This information is used when performing the test in the end to update only the modified properties.
        /// </summary>
        bool HasModifications { get; }

        /// <summary>
        /// Tolerance of target weight
        /// </summary>
        decimal TargetWeightTolerance { get; set; }
    }
}
