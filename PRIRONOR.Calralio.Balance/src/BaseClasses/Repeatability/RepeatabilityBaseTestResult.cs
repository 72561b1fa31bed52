/*
 * Collects the measurements of a repeatability run and derives deviation statistics and a verdict
 * from them. Only finished Test measurements feed the statistics; pretest and unfinished ones are
 * just counted. The verdict compares the rounded standard deviation with Tolerance and is
 * provisional until the settable finished counter reaches the requested count. Reset supplies the
 * tolerance and count and detaches the handler from old measurements before clearing them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PRIRONOR.Calralio.Balance.Weighing;

// ReSharper disable once CheckNamespace

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability
{
    public class RepeatabilityBaseTestResult : ObservableObject
    {
        #region ** fields

        private ReadOnlyObservableCollection<RepeatabilityBaseMeasurement> _readonlyTestMeasurements;
        protected TestResult _testResult;
        /// <summary>
        /// This list is protected so that derived classes can fill it, and Reset clears it.
        /// </summary>
        protected readonly ObservableCollection<RepeatabilityBaseMeasurement> Measurements = new ObservableCollection<RepeatabilityBaseMeasurement>();

        #endregion

        #region ** properties

        public Weight Tolerance { get; set; }

        public int NumberOfTestMeasurementsRequested { get; set; }

        public ReadOnlyObservableCollection<RepeatabilityBaseMeasurement> ReadOnlyTestMeasurements
        {
            // The wrapper is created on first access and then reused. It is a live view, so later
            // additions to Measurements appear in it.
            get { return _readonlyTestMeasurements ?? (_readonlyTestMeasurements = new ReadOnlyObservableCollection<RepeatabilityBaseMeasurement>(Measurements)); }
        }

        public virtual Weight MaxDeviation
        {
            get
            {
                // The result is null when no finished test measurement exists. MinDeviation and
                // MeanDeviation use the same guard.
                if (Measurements.Count(m => m.Type == MeasurementType.Test
                                            && m.IsFinished) < 1)
                {
                    return null;
                }
                return Measurements.Where(m => m.Type == MeasurementType.Test
                                               && m.IsFinished)
                                   .Select(m => m.Deviation)
                                   .Max();
            }
        }

        public virtual Weight MinDeviation
        {
            get
            {
                if (Measurements.Count(m => m.Type == MeasurementType.Test
                                            && m.IsFinished) < 1)
                {
                    return null;
                }
                return Measurements.Where(m => m.Type == MeasurementType.Test
                                               && m.IsFinished)
                                   .Select(m => m.Deviation)
                                   .Min();
            }
        }

        public virtual Weight MeanDeviation
        {
            get
            {
                if (Measurements.Count(m => m.Type == MeasurementType.Test
                                            && m.IsFinished) < 1)
                {
                    return null;
                }
                return Measurements.Where(m => m.Type == MeasurementType.Test
                                               && m.IsFinished)
                                   .Select(m => m.Deviation)
                                   .Average();
            }
        }

        public virtual Weight StandardDeviation
        {
            get
            {
                // A single finished measurement gives null here, and TestResult then reports
                // Undetermined.
                if (Measurements.Count(m => m.Type == MeasurementType.Test
                                            && m.IsFinished) < 2)
                {
                    return null;
                }

                return Measurements.Where(m => m.Type == MeasurementType.Test
                                               && m.IsFinished)
                                   .Select(m => m.Deviation)
                                   .StandardDeviation();
            }
        }

        /// <summary>
        /// These counters are set from outside and are not derived from Measurements. The Actual
        /// counts below include unfinished measurements.
        /// </summary>
        public virtual int NumberOfPretestMeasurementsFinished { get; set; }
        public virtual int NumberOfTestMeasurementsFinished { get; set; }

        public int ActualNumberOfPretestMeasurements
        {
            get { return Measurements.Count(m => m.Type == MeasurementType.Pretest); }
        }

        public int ActualNumberOfTestMeasurements
        {
            get { return Measurements.Count(m => m.Type == MeasurementType.Test); }
        }

        public virtual TestResult TestResult
        {
            get
            {
                if (StandardDeviation == null)
                {
                    return TestResult.Undetermined;
                }
                // Example: with 10 requested, a counter of 4, a rounded deviation of 0.0002 and a
                // tolerance of 0.0003 g, the result is InTolerance. With the counter at 10 the
                // same values give Passed, and a deviation of 0.0004 would give Failed.
                if (NumberOfTestMeasurementsFinished < NumberOfTestMeasurementsRequested)
                {
                    // Tolerance is read directly, so it must already be set, normally through
                    // Reset.
                    if (StandardDeviation.RoundedValue <= Tolerance.Gram)
                    {
                        return TestResult.InTolerance;
                    }
                    return TestResult.OutOfTolerance;
                }
                if (StandardDeviation.RoundedValue <= Tolerance.Gram)
                {
                    return TestResult.Passed;
                }
                return TestResult.Failed;
            }
            set
            {
                _testResult = value;
            }
        }

        #endregion

        #region ** methods

        /// <summary>
        /// Any change on a measurement may affect every statistic, so all properties are announced
        /// again.
        /// </summary>
        protected virtual void Measurement_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaiseAllPropertiesChanged();
        }

        #endregion

        #region ** interface methods

        public virtual void Reset(Weight toleranceWeight, int numberOfMeasurements)
        {
            // The null check runs before anything is cleared, so a failed call leaves the existing
            // measurements in place.
            if (toleranceWeight == null)
            {
                throw new ArgumentNullException("toleranceWeight");
            }
            foreach (var m in Measurements)
            {
                m.PropertyChanged -= Measurement_PropertyChanged;
            }
            Measurements.Clear();
            Tolerance = toleranceWeight;
            NumberOfTestMeasurementsRequested = numberOfMeasurements;
            RaiseAllPropertiesChanged();
        }

        public virtual void Undo() {}

        #endregion
    }
}
