/*
 * Result aggregate for the combined test that adds absolute statistics to the ABA result. Only
 * official rows with a computed DifferenceAbsolute count toward the max, min, mean and standard
 * deviation. The absolute verdict compares the rounded standard deviation with the tolerance in
 * grams, and it stays interim until all test measurements are finished. Every row is cast to the
 * combined measurement type, which AddEmptyMeasurement creates. Without-weight readings and
 * absolute differences always go to the last row.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.Balance.Weighing;
using Weight = PRIRONOR.Calralio.Balance.Weighing.Weight;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined
{
    public class ExternalRepeatabilityCombinedTestResult : RepeatabilityAbaTestResult
    {
        public Weight MaxDifferenceAbsolute
        {
            get
            {
                // Each statistic filters rows the same way, and with no qualifying row it returns
                // null.
                if (Measurements.Count(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).IsOfficialtest && ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute != null) < 1)
                {
                    return null;
                }
                return Measurements.Where(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).IsOfficialtest && ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute != null).Select(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute).Max();
            }
        }

        public Weight MinDifferenceAbsolute
        {
            get
            {
                if (Measurements.Count(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).IsOfficialtest && ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute != null) < 1)
                {
                    return null;
                }
                return Measurements.Where(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).IsOfficialtest && ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute != null).Select(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute).Min();
            }
        }

        public Weight MeanDifferenceAbsolute
        {
            get
            {
                if (Measurements.Count(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).IsOfficialtest && ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute != null) < 1)
                {
                    return null;
                }
                return Measurements.Where(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).IsOfficialtest && ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute != null).Select(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute).Average();
            }
        }

        public Weight StandardDeviationAbsolute
        {
            get
            {
                // A standard deviation needs at least two qualifying rows. With fewer, it is null,
                // and TestResultAbsolute becomes Undetermined.
                if (Measurements.Count(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).IsOfficialtest && ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute != null) < 2)
                {
                    return null;
                }
                return Measurements.Where(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).IsOfficialtest && ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute != null).Select(m => ((ExternalRepeatabilityCombinedTestMeasurement)m).DifferenceAbsolute).StandardDeviation();
            }
        }

        public TestResult TestResultAbsolute
        {
            get
            {
                if (StandardDeviationAbsolute == null)
                {
                    return TestResult.Undetermined;
                }
                // Before all requested test measurements are finished, the verdict is InTolerance
                // or OutOfTolerance; afterwards it is Passed or Failed. A value equal to the
                // tolerance passes. For example, with a tolerance of 0.0003 g and a rounded
                // deviation of 0.0002 g, 3 of 5 finished gives InTolerance and 5 of 5 gives
                // Passed.
                if (NumberOfTestMeasurementsFinished < NumberOfTestMeasurements)
                {
                    if (StandardDeviationAbsolute.RoundedValue <= Tolerance.Gram)
                    {
                        return TestResult.InTolerance;
                    }
                    return TestResult.OutOfTolerance;
                }
                if (StandardDeviationAbsolute.RoundedValue <= Tolerance.Gram)
                {
                    return TestResult.Passed;
                }
                return TestResult.Failed;
            }
        }

        // OVERRIDE TESTRESULT METHODS
        protected override void AddEmptyMeasurement()
        {
            // The number and type come from the base class. The subscription passes row changes to
            // Measurement_PropertyChanged, and Undo removes it when it drops an empty row.
            var t = GetNumberAndType();
            var number = t.Item1;
            var type = t.Item2;
            var m = new ExternalRepeatabilityCombinedTestMeasurement(number, type);
            Measurements.Add(m);
            m.PropertyChanged += Measurement_PropertyChanged;
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// The combined tolerance is checked before the ABA part is reset, so a null tolerance
        /// throws before any state changes. Tolerance is assigned last, so the value passed here is
        /// the one that remains.
        /// </summary>
        public void Reset(Weight testWeight, Weight toleranceAba, Weight tolerance, Unit measurementUnit, int numberOfPreWeighings, int numberOfMeasurements)
        {
            if (tolerance == null)
            {
                throw new ArgumentNullException(nameof(tolerance));
            }
            Reset(testWeight, toleranceAba, measurementUnit, numberOfPreWeighings, numberOfMeasurements);
            Tolerance = tolerance;
        }

        /// <summary>
        /// This writes to the last row, so Measurements must not be empty, because Last throws on
        /// an empty list.
        /// </summary>
        public void SetMeasurementWithoutTestWeight(IWeightSample weightSample)
        {
            ((ExternalRepeatabilityCombinedTestMeasurement)Measurements.Last()).SetReadingWithoutTestWeightSample(weightSample);
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// The base ABA difference is computed first, then the absolute difference on the last row.
        /// </summary>
        public override void ComputeDifference()
        {
            base.ComputeDifference();
            ((ExternalRepeatabilityCombinedTestMeasurement)Measurements.Last()).ComputeDifferenceAbsolute();
        }

        // OVERRIDE UNDO RELEATED METHODS
        public override void Undo()
        {
            // A trailing empty row is removed first, together with its event subscription, so that
            // the undo reaches the last row that holds data.
            var m = (ExternalRepeatabilityCombinedTestMeasurement)Measurements.Last();
            if (m.IsEmpty)
            {
                Measurements.Last().PropertyChanged -= Measurement_PropertyChanged;
                Measurements.RemoveAt(ReadOnlyTestMeasurements.Count - 1);
            }

            // after removing possibly nonexistent empty measurement reassign the last remaining element to the local variable
            m = (ExternalRepeatabilityCombinedTestMeasurement)Measurements.Last();
            
            // then undo the measurement itself
            m.Undo();

            // remove the measurement if this was the first, but it does not contain anything
            if ((Measurements.Count == 1) && m.IsEmpty)
            {
                Measurements.Clear();
            }

            // recalculate counters
            NumberOfPretestMeasurementsFinished = Measurements.Count(meas => meas.IsFinished && ((ExternalRepeatabilityCombinedTestMeasurement)meas).IsPretestSecondA);
            // Both counters are recounted from the rows that remain rather than decremented, so
            // they stay correct after any row is removed or cleared.
            NumberOfTestMeasurementsFinished = Measurements.Count(meas => meas.IsFinished && ((ExternalRepeatabilityCombinedTestMeasurement)meas).IsTestSecondA);
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Undo is offered unless there are no rows or the only row is empty, which is the same
        /// case in which Undo clears the list.
        /// </summary>
        public bool CanUndo()
        {
            if (Measurements.Count == 0)
            {
                return false;
            }
            if ((Measurements.Count == 1) && ((ExternalRepeatabilityCombinedTestMeasurement)Measurements.Last()).IsEmpty)
            {
                return false;
            }
            return true;
        }
    }
}
