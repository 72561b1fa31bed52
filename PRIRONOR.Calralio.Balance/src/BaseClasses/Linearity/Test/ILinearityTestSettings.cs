using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test
{
    /// <summary>
    ///     Settings that the linearity extension requires.
    /// </summary>
    public interface ILinearityTestSettings : INotifyPropertyChanged, ITestBaseSettings
    {
        /// <summary>
        ///     The weight used for the linearity test.
        /// </summary>
        Weight TestWeight { get; }

        /// <summary>
        ///     Tolerance used for the linearity test.
        /// </summary>
        Weight Tolerance { get; }

        /// <summary>
        ///     Linearity maximum capacity.
        /// </summary>
        Weight MaxCapacity { get; }

        /// <summary>
        ///     Linearity absolute tolerance.
        /// </summary>
        bool Absolute { get; }

        /// <summary>
        ///     The unit used for the weighings.
        /// </summary>
        Unit MeasurementUnit { get; }

        /// <summary>
        ///     Mass of the test weight.
        /// </summary>
        decimal TestWeightD { get; }

        /// <summary>
        ///     User defined remarks.
        /// </summary>
        string Remarks { get; }

        /// <summary>
        /// The properties that have been modified through the Application UI and not from the device. This information is used when performing the test in the end to update only the modified properties.
        /// </summary>
        bool HasModifications { get; }
    }

}
