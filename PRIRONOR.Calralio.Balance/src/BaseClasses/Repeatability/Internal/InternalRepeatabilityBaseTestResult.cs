/*
 * Drives a repeatability run as a sequence of measurements: the configured pretests come first,
 * then the requested test measurements. Each completed test-weight reading appends the next empty
 * measurement until the total count is reached and the last one is finished. Readings are always
 * written into Measurements.Last(), so a measurement must first be added through
 * SetNextMeasurement.
 */
using System;
using PRIRONOR.Calralio.Balance.Weighing;
using System.Linq;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    public class InternalRepeatabilityBaseTestResult : RepeatabilityBaseTestResult
    {
        private int _numberOfPreTestMeasurements;

        /// <summary>
        /// Counts only finished measurements, so an empty measurement that was just appended does
        /// not raise these numbers.
        /// </summary>
        public override int NumberOfPretestMeasurementsFinished	=> ReadOnlyTestMeasurements.Count(m => m.Type == MeasurementType.Pretest && m.IsFinished);
        public override int NumberOfTestMeasurementsFinished => ReadOnlyTestMeasurements.Count(m => m.Type == MeasurementType.Test && m.IsFinished);

        /// <summary>
        /// Any property change in any child measurement is reported as a change of the whole
        /// measurement list.
        /// </summary>
        protected override void Measurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ReadOnlyTestMeasurements");
        }

        public void SetNextMeasurement()
        {
            if (!IsMeasurementFinished())
            {
                AddEmptyMeasurement();
            }
        }

        private void AddEmptyMeasurement()
        {
            var number = 0;
            MeasurementType type;

            // Pretests fill first. For example, with 2 pretests, once both are finished the next
            // measurement is Test 1.
            if (NumberOfPretestMeasurementsFinished < _numberOfPreTestMeasurements)
            {
                type = MeasurementType.Pretest;
                number = NumberOfPretestMeasurementsFinished+1;
            }
            else
            {
                type = MeasurementType.Test;
                number = NumberOfTestMeasurementsFinished+1;
            }

            InternalRepeatabilityBaseTestMeasurement newMeasurement = new InternalRepeatabilityBaseTestMeasurement(type, number);
            Measurements.Add(newMeasurement);
            newMeasurement.PropertyChanged += Measurement_PropertyChanged;
            RaiseAllPropertiesChanged();
        }

        public void SetWithoutWeightSample(IWeightSample weightSample)
        {
            ((InternalRepeatabilityBaseTestMeasurement)Measurements.Last()).SetWithOutTestWeightSample(weightSample);
        }

        /// <summary>
        /// Order matters: the reading completes the last measurement before SetNextMeasurement
        /// checks for completion and possibly appends the next one.
        /// </summary>
        public void SetTestWeightSample(IWeightSample weightSample)
        {
            ((InternalRepeatabilityBaseTestMeasurement)Measurements.Last()).SetWithTestWeightSample(weightSample);
            RaiseAllPropertiesChanged();
            SetNextMeasurement();
        }

        public bool IsMeasurementFinished()
        {
            // Example: 2 pretests and 10 requested tests need 12 measurements, and until then the
            // run counts as unfinished whatever their state.
            if (Measurements.Count < _numberOfPreTestMeasurements + NumberOfTestMeasurementsRequested)
            {
                return false;
            }
            return Measurements.Last().IsFinished;
        }

        public void Reset(Weight toleranceWeight, Unit measurementUnit, int numberOfPreWeighings, int numberOfMeasurements)
        {
            // The pretest count is kept here, apart from the base reset, which takes only the test
            // count.
            base.Reset(toleranceWeight, numberOfMeasurements);
            _numberOfPreTestMeasurements = numberOfPreWeighings;
            RaiseAllPropertiesChanged();
        }
    }
}
