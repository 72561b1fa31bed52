using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability
{
    /// <summary>
    ///     The overall resulting repeatability data.
    /// </summary>
    public interface IRepeatabilityBaseTestResult
    {
        /// <summary>
        ///     The overall test evaluation (Passed/Failed).
        /// </summary>
        TestResult TestResult { get; }

        /// <summary>
        ///     The number of pretest finished.
        /// </summary>
        int NumberOfPretestMeasurementsFinished { get; }

        /// <summary>
        ///     The number of test finished.
        /// </summary>
        int NumberOfTestMeasurementsFinished { get; }

        /// <summary>
        ///     The actual number of pretest to be executed.
        /// </summary>
        int ActualNumberOfPretestMeasurements { get; }

        /// <summary>
        ///     The actual number of test to be executed.
        /// </summary>
        int ActualNumberOfTestMeasurements { get; }

        /// <summary>
        ///     The determined minimum difference or deviation from the conventional weight.
        /// </summary>
        Weight MinDeviation { get; }

        /// <summary>
        ///     The determined maximum difference or deviation from the conventional weight.
        /// </summary>
        Weight MaxDeviation { get; }

        /// <summary>
        ///    The determined mean of the difference or deviation from the conventional weight.
        /// </summary>
        Weight MeanDeviation { get; }

        /// <summary>
        ///     The standard deviation.
        /// </summary>
        Weight StandardDeviation { get; }

        /// <summary>
        ///     The measurements of the test.
        /// </summary>
        ReadOnlyObservableCollection<RepeatabilityBaseMeasurement> TestMeasurements { get; }
    }
}
