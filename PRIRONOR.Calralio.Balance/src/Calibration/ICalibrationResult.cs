/*
 * Summarizes a calibration run: finished and actual counts of pretest and test measurements, the
 * minimum, maximum, mean and standard deviation, and the observable list of measurements.
 */
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.Balance.Calibration
{
    using PRIRONOR.Calralio.Balance.Weighing;

    public enum MeasurementType
    {
        /// <summary>
        /// PreTest is an alias for Pretest, so both spellings parse to 0.
        /// </summary>
        Pretest=0,
        Test=1,
        // Other names the code uses for these values.
        PreTest = Pretest
    }

    public interface ICalibrationResult
    {
        int NumberOfPretestMeasurementsFinished { get; }
        int NumberOfTestMeasurementsFinished { get; }
        int ActualNumberOfPretestMeasurements { get; }
        int ActualNumberOfTestMeasurements { get; }

        Weight MinDeviation { get; } 
        Weight MaxDeviation { get; }
        Weight MeanDeviation { get; }
        Weight StandardDeviation { get; }

        ReadOnlyObservableCollection<CalibrationMeasurement> CalibrationMeasurement { get; }

    }
}
