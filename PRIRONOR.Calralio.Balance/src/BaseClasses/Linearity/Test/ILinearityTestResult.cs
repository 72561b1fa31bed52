using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test
{
    /// <summary>
    ///     The overall resulting linearity data.
    /// </summary>
    public interface ILinearityTestResult
    {
        /// <summary>
        ///     Sets the unit used to display result values.
        /// </summary>
        Unit DisplayUnit { get; set; }

        /// <summary>
        ///     Adjusts the deviations by resetting the weight range.
        /// </summary>
        void SetDeviationDecimal(Weight d1, Weight d2);

        /// <summary>
        ///     The overall evaluation of the test (Passed/Failed)
        /// </summary>
        TestResult TestResult { get; }

        /// <summary>
        ///     The mean of the difference between all measurements.
        /// </summary>
        Weight MeanOfDifference { get; }

        /// <summary>
        ///     The determined deviation from the conventional weight.
        /// </summary>
        Weight LinearityDeviation { get; }

        /// <summary>
        ///     The linearity tolerance.
        /// </summary>
        Weight LinearityTolerance { get; }

        /// <summary>
        ///     Set the test weight range.
        /// </summary>
        Weight WeightRange { get; set; }

        /// <summary>
        ///     The measurements of the test.
        /// </summary>
        ReadOnlyObservableCollection<LinearityBaseTestMeasurement> TestMeasurements { get; }

        /// <summary>
        /// Measurements that happened without finishing the test.
        /// </summary>
        bool HasUnsavedMeasurements { get; }

        /// <summary>
        /// Return the current measurement
        /// </summary>
        LinearityBaseTestMeasurement CurrentMeasurement { get; }
    }
}
