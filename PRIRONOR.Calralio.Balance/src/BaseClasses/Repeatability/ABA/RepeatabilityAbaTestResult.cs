using System;
using System.Linq;
using System.Runtime.Serialization;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA
{
    /// <summary>
    /// The result of a weighing process with the 'ABA' method.
    /// </summary>
    [DataContract(IsReference = true)]
    public class RepeatabilityAbaTestResult : RepeatabilityBaseTestResult
    {
        private int _numberOfPreTestMeasurements;
        private int _numberOfTestMeasurements;

        /// <summary>
        /// Gets or sets the measurement unit to be used for display purposes.
        /// </summary>
        /// <value>The measurement unit.</value>
        /// <remarks>
        /// This value will be passed on to the measurement objects and cannot be overwritten.
        /// </remarks>
        public Unit DisplayUnit { get; set; }

        /// <summary>
        /// Gets the results 'max. difference' of the test. 
        /// </summary>
        /// <value>The 'max. difference'. If there is no value available, returns <c>null</c>.</value>
        public Weight MaxDifference
        {
            get
            {
                // Only finished test (not pretest) second-A readings that already carry a
                // difference count; returns null instead of letting Max throw on an empty
                // sequence.
                if (Measurements.Count(m => ((RepeatabilityAbaTestMeasurement)m).IsTestSecondA && ((RepeatabilityAbaTestMeasurement)m).Difference != null) < 1)
                    return null;

                // The cast assumes every item in Measurements is an ABA measurement; a different
                // type would throw InvalidCastException here.
                return Measurements.Cast<RepeatabilityAbaTestMeasurement>().Where(m => m.IsTestSecondA && m.Difference != null).Select(m => m.Difference).Max();
            }
        }

        /// <summary>
        /// Gets the results 'min. difference' of the test.
        /// </summary>
        /// <value>The 'min. difference'. If there is no value available, returns <c>null</c>.</value>
        public Weight MinDifference
        {
            get
            {
                // Same filter as MaxDifference, so min, max, mean and deviation always cover the
                // same set of differences.
                if (Measurements.Count(m => ((RepeatabilityAbaTestMeasurement)m).IsTestSecondA && ((RepeatabilityAbaTestMeasurement)m).Difference != null) < 1)
                    return null;

                return Measurements.Cast<RepeatabilityAbaTestMeasurement>().Where(m => m.IsTestSecondA && m.Difference != null).Select(m => m.Difference).Min();
            }
        }

        /// <summary>
        /// Gets the calculated 'mean difference'.
        /// </summary>
        /// <value>The 'mean difference'. If there are no measurements available, returns <c>null</c>.</value>
        public Weight MeanDifference
        {
            get
            {
                // Guarded like the others because Average over an empty sequence would throw
                // rather than return null.
                if (Measurements.Count(m => ((RepeatabilityAbaTestMeasurement)m).IsTestSecondA && ((RepeatabilityAbaTestMeasurement)m).Difference != null) < 1)
                    return null;

                return Measurements.Cast<RepeatabilityAbaTestMeasurement>().Where(m => m.IsTestSecondA && m.Difference != null).Select(m => m.Difference).Average();
            }
        }

        /// <summary>
        /// Gets the 'standard deviation'.
        /// </summary>
        /// <value>The 'standard deviation'. If there are not enough measurements available, returns <c>null</c>.</value>
        public override Weight StandardDeviation
        {
            get
            {
                // A spread needs at least two differences; with one difference this stays null, so
                // TestResult remains Undetermined.
                if (Measurements.Count(m => ((RepeatabilityAbaTestMeasurement)m).IsTestSecondA && ((RepeatabilityAbaTestMeasurement)m).Difference != null) < 2)
                    return null;

                return Measurements.Cast<RepeatabilityAbaTestMeasurement>().Where(m => m.IsTestSecondA && m.Difference != null).Select(m => m.Difference).StandardDeviation();
            }
        }

        public Weight ToleranceAba { get; set; }

        /// <summary>
        /// Gets the number of test measurements.
        /// </summary>
        /// <value>The number of test measurements.</value>
        public Int32 NumberOfTestMeasurements
        {
            get
            {
                return _numberOfTestMeasurements;
            }
        }

        /// <summary>
        /// Gets the number of pretest measurements.
        /// </summary>
        /// <value>The number of pretest measurements.</value>
        public Int32 NumberOfPretestMeasurements
        {
            get
            {
                return _numberOfPreTestMeasurements;
            }
        }

        /// <summary>
        /// Serialized under the public name, so renaming the field does not break stored data,
        /// while renaming the Name value would.
        /// </summary>
        [DataMember(Name = "NumberOfPretestMeasurementsFinished", IsRequired = true)]
        private int _numberOfPreAbaMeasurementsFinished;

        [DataMember(Name = "NumberOfTestMeasurementsFinished", IsRequired = true)]
        private int _numberOfAbaMeasurementsFinished;

        /// <summary>
        /// The base class drives this counter through the override; SetMeasurement and Undo keep it
        /// in step with the finished pretest C readings.
        /// </summary>
        public override int NumberOfPretestMeasurementsFinished
        {
            get
            {
                return _numberOfPreAbaMeasurementsFinished;
            }
            set
            {
                _numberOfPreAbaMeasurementsFinished = value;
            }
        }

        public override int NumberOfTestMeasurementsFinished
        {
            get
            {
                return _numberOfAbaMeasurementsFinished;
            }
            set
            {
                _numberOfAbaMeasurementsFinished = value;
            }
        }

        /// <summary>
        /// Counts every finished row, pretest and test alike, unlike the two counters above, which
        /// count completed ABA cycles only.
        /// </summary>
        public Int32 NumberOfIndividualMeasurementsFinished
        {
            get
            {
                return Measurements.Count(m => m.IsFinished);
            }
        }

        /// <summary>
        /// Gets the results 'state'.
        /// </summary>
        /// <value>The 'state'. <c>Undetermined</c> if there is no standard deviation yet, <c>InTolerance</c> or <c>OutOfTolerance</c> while the test is running, otherwise <c>Failed</c> or <c>Passed</c>.</value>
        /// <remarks>
        /// This value cannot be overwritten, it's computed based on the results' data.
        /// </remarks>
        public override TestResult TestResult
        {
            get
            {
                // Undetermined wins over every other state, so fewer than two test differences
                // never give a pass or fail.
                if (StandardDeviation == null)
                    return TestResult.Undetermined;
                // While cycles are still missing the result is only provisional, e.g. 3 of 5
                // finished gives InTolerance or OutOfTolerance, never Passed.
                if (NumberOfTestMeasurementsFinished < NumberOfTestMeasurements)
                {
                    // The rounded deviation is compared with the tolerance in grams; a deviation
                    // exactly equal to the tolerance still counts as within it.
                    if (!(StandardDeviation.RoundedValue <= ToleranceAba.Gram))
                        return TestResult.OutOfTolerance;

                    return TestResult.InTolerance;
                }
                if (!(StandardDeviation.RoundedValue <= ToleranceAba.Gram))
                    return TestResult.Failed;
                return TestResult.Passed;
            }
        }

        protected override void Measurement_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(ReadOnlyTestMeasurements));
        }

        /// <summary>
        /// Rollback the last measurement.
        /// </summary>
        public override void Undo()
        {
            // Undo on an empty result is a caller error, not a no-op.
            if (Measurements.Count < 1)
                throw new InvalidOperationException();

            // An unfinished row is placeholder for the next reading, so it is dropped first and
            // then the last finished row is removed as well.
            if (!Measurements.Last().IsFinished)
            {
                Measurements.Last().PropertyChanged -= Measurement_PropertyChanged;
                // The handler is detached before removal so the dropped measurement no longer
                // raises changes on this result.
                Measurements.RemoveAt(ReadOnlyTestMeasurements.Count - 1);
            }
            if (Measurements.Any())
            {
                Measurements.Last().PropertyChanged -= Measurement_PropertyChanged;
                Measurements.RemoveAt(ReadOnlyTestMeasurements.Count - 1);
            }
            // Both counters are recounted from the remaining rows instead of decremented, so they
            // cannot drift after a removal.
            NumberOfPretestMeasurementsFinished = Measurements.Count(m => m.IsFinished && ((RepeatabilityAbaTestMeasurement)m).IsPretestSecondA);
            NumberOfTestMeasurementsFinished = Measurements.Count(m => m.IsFinished && ((RepeatabilityAbaTestMeasurement)m).IsTestSecondA);
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Prepares a measurement to be filled with data.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is used to determine values like the 'number' and 'type' of the measurement then waiting for the data to arrive.
        /// </para>
        /// <para>
        /// A second step is needed to pass the data. After this method a call to the&#160;<see cref="SetMeasurement"/> method is needed.
        /// </para>
        /// </remarks>
        public void SetNextMeasurement()
        {
            // Once every requested cycle is done no further row is added, so surplus calls do
            // nothing.
            if (!IsMeasurementFinished())
                AddEmptyMeasurement();
        }

        protected Tuple<Int32, MeasurementType> GetNumberAndType()
        {
            // With no rows the sequence starts as if there were no previous reading (type None),
            // with number 1.
            MeasurementType type = Measurements.Count > 0 ? ((RepeatabilityAbaTestMeasurement)Measurements.Last()).Type : MeasurementType.None;
            int lastNumber = Measurements.Count > 0 ? ((RepeatabilityAbaTestMeasurement)Measurements.Last()).Number : 1;
            int newNumber = lastNumber;
            MeasurementType newType;

            // Pretest cycles come first; test numbering starts only after the requested pretests
            // are all finished.
            if (NumberOfPretestMeasurementsFinished < NumberOfPretestMeasurements)
            {
                newType = type == MeasurementType.None ? MeasurementType.Apretest : RepeatabilityAbaTestMeasurement.GetNextReadingType(type);
                if (type == MeasurementType.Bpretest)
                {
                    // After the B of the final pretest cycle the closing reading is marked
                    // CpretestLast instead of starting a new number.
                    if (lastNumber == _numberOfPreTestMeasurements)
                        newType = MeasurementType.CpretestLast;
                    else
                        newNumber = lastNumber + 1;
                }
            }
            else
            {
                newType = type == MeasurementType.None ? MeasurementType.A : RepeatabilityAbaTestMeasurement.GetNextReadingType(type);
                // Test numbers follow the finished test cycles, e.g. after 2 finished cycles the
                // next reading gets number 3.
                newNumber = _numberOfAbaMeasurementsFinished + 1;
                if (type == MeasurementType.B)
                {
                    // After the B of the final test cycle the closing reading becomes CLast, which
                    // also ends the count in SetMeasurement.
                    if (lastNumber == NumberOfTestMeasurements)
                    {
                        newType = MeasurementType.CLast;
                    }
                    else
                        newNumber = lastNumber + 1;
                }
            }
            return new Tuple<Int32, MeasurementType>(newNumber, newType);
        }

        protected virtual void AddEmptyMeasurement()
        {
            var result = GetNumberAndType();
            var number = result.Item1;
            var type = result.Item2;

            RepeatabilityAbaTestMeasurement newMeasurement = new RepeatabilityAbaTestMeasurement(number, type);
            Measurements.Add(newMeasurement);
            // Subscribed after adding so that Reset and Undo, which unsubscribe every row in
            // Measurements, reach this handler too.
            newMeasurement.PropertyChanged += Measurement_PropertyChanged;
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Call this method to pass the data to the current measurement.
        /// </summary>
        /// <param name="weightSample">weight measurement</param>
        /// <param name="temperature">Temperature</param>
        /// <remarks>
        /// Use the&#160;<see cref="IsMeasurementFinished"/> method the check for all finished measurements.
        /// </remarks>
        public virtual void SetMeasurement(IWeightSample weightSample, decimal? temperature)
        {
            ((RepeatabilityAbaTestMeasurement)Measurements.Last()).SetReadingTestWeightSample(weightSample, temperature);
            // Difference must be computed before the deviation, which reads the differences
            // including the one just set.
            ComputeDifference();
            ComputeActualStdDeviation();
            RaiseAllPropertiesChanged();
            // The finished counters rise only on closing readings, after the derived values above
            // have been raised.
            switch (((RepeatabilityAbaTestMeasurement)Measurements.Last()).Type)
            {
                case MeasurementType.Cpretest: _numberOfPreAbaMeasurementsFinished++; break;
                case MeasurementType.CpretestLast: _numberOfPreAbaMeasurementsFinished++; break;
                case MeasurementType.C: _numberOfAbaMeasurementsFinished++; break;
                case MeasurementType.CLast: _numberOfAbaMeasurementsFinished++; break;
                default: break;
            }
        }

        public virtual void ComputeDifference()
        {
            if (!((RepeatabilityAbaTestMeasurement)Measurements.Last()).IsSecondA)
                return;
            // The difference uses the A two rows back, the B one row back and this A; this
            // requires at least two earlier rows.
            var measurementNumber = Measurements.IndexOf(Measurements.Last());

            ((RepeatabilityAbaTestMeasurement)Measurements.Last()).ComputeDifference(((RepeatabilityAbaTestMeasurement)Measurements[measurementNumber - 2]).AReading.Reading,
                ((RepeatabilityAbaTestMeasurement)Measurements[measurementNumber - 1]).BReading.Reading,
                ((RepeatabilityAbaTestMeasurement)Measurements[measurementNumber]).AReading.Reading);
        }

        public void ComputeActualStdDeviation()
        {
            if (!((RepeatabilityAbaTestMeasurement)Measurements.Last()).IsSecondA)
                return;

            // Pretest cycles never have a running deviation; they are flagged as not available
            // instead.
            if (((RepeatabilityAbaTestMeasurement)Measurements.Last()).IsPretestSecondA)
            {
                ((RepeatabilityAbaTestMeasurement)Measurements.Last()).IsActualStdDeviationNa = true;
                return;
            }

            // With fewer than two test differences no deviation can be computed, e.g. on the first
            // test cycle.
            if (Measurements.Count(m => ((RepeatabilityAbaTestMeasurement)m).IsTestSecondA && ((RepeatabilityAbaTestMeasurement)m).Difference != null) < 2)
            {
                ((RepeatabilityAbaTestMeasurement)Measurements.Last()).IsActualStdDeviationNa = true;
                return;
            }

            if (Measurements.Count(m => ((RepeatabilityAbaTestMeasurement)m).IsTestSecondA && ((RepeatabilityAbaTestMeasurement)m).Difference != null) > 1)
            {
                var standardDeviation = Measurements.Where(m => ((RepeatabilityAbaTestMeasurement)m).IsTestSecondA && ((RepeatabilityAbaTestMeasurement)m).Difference != null).
                    Select(m => ((RepeatabilityAbaTestMeasurement)m).Difference).StandardDeviation();
                ((RepeatabilityAbaTestMeasurement)Measurements.Last()).ActualStdDeviation = standardDeviation;
            }
        }

        /// <summary>
        /// Returns whether or not all requested measurements are finished.
        /// </summary>
        /// <returns><c>true</c> if all measurements are finished, otherwise false.</returns>
        public Boolean IsMeasurementFinished()
        {
            // Completed cycles must reach pretests plus tests, e.g. 0 pretests and 5 tests need 5
            // finished cycles.
            if (_numberOfPreAbaMeasurementsFinished + _numberOfAbaMeasurementsFinished < _numberOfPreTestMeasurements + NumberOfTestMeasurements)
                return false;

            // Reaching here requires at least one row, since the counters only grow through
            // SetMeasurement.
            return Measurements.Last().IsFinished;
        }

        /// <summary>
        /// Resets the result.
        /// </summary>
        /// <param name="testWeight">The test weight</param>
        /// <param name="toleranceAba">The 'tolerance'.</param>
        /// <param name="measurementUnit">The measurement unit.</param>
        /// <param name="numberOfPreWeighings">The number of pre-weight measurements.</param>
        /// <param name="numberOfMeasurements">The number of total measurements.</param>
        public void Reset(Weight testWeight, Weight toleranceAba, Unit measurementUnit, Int32 numberOfPreWeighings, Int32 numberOfMeasurements)
        {
            // Checked before any state changes so a failed reset leaves the previous result
            // intact.
            if (toleranceAba == null)
                throw new ArgumentNullException("toleranceAba");

            // Handlers are detached before Clear so cleared measurements stop notifying this
            // result.
            foreach (RepeatabilityBaseMeasurement measurement in Measurements)
            {
                measurement.PropertyChanged -= Measurement_PropertyChanged;
            }

            _numberOfPreTestMeasurements = numberOfPreWeighings;
            _numberOfTestMeasurements = numberOfMeasurements;
            _numberOfAbaMeasurementsFinished = 0;
            _numberOfPreAbaMeasurementsFinished = 0;
            ToleranceAba = toleranceAba;
            // Both tolerances take the same value; TestResult judges only against ToleranceAba.
            Tolerance = toleranceAba;
            DisplayUnit = measurementUnit;

            Measurements.Clear();
            RaiseAllPropertiesChanged();
        }
    }
}
