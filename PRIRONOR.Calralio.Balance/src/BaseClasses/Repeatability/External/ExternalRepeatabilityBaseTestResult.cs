/*
 * Holds the measurements of an external repeatability test and counts finished pretests and tests
 * separately by measurement type. Each added measurement is subscribed to, and any of its property
 * changes re-raises every result property, so counts and derived values stay current. Undo walks
 * back one reading at a time: it clears the last measurement's test-weight reading if that
 * measurement is finished, otherwise its empty-pan reading, and otherwise it drops the blank last
 * measurement and clears the previous one's test-weight reading.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External
{
    public class ExternalRepeatabilityBaseTestResult : RepeatabilityBaseTestResult
    {
        public override int NumberOfPretestMeasurementsFinished
        {
            get
            {
                // Only finished measurements of pretest type count; for example, three pretest
                // measurements with two finished give 2.
                return Measurements.Count(m => m.Type == MeasurementType.PreTest && m.IsFinished);
            }
        }

        public override int NumberOfTestMeasurementsFinished
        {
            get
            {
                return Measurements.Count(m => m.Type == MeasurementType.Test && m.IsFinished);
            }
        }

        /// <summary>
        /// Any change in any measurement re-raises every property of the result, whichever property
        /// changed.
        /// </summary>
        protected override void Measurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Subscribing here is what lets measurement changes update the result; the subscription is
        /// removed again when undo drops a measurement.
        /// </summary>
        internal void AddTestMeasurement(ExternalRepeatabilityBaseTestMeasurement repeatabilityMeasurement)
        {
            Measurements.Add(repeatabilityMeasurement);
            repeatabilityMeasurement.PropertyChanged += Measurement_PropertyChanged;
            RaiseAllPropertiesChanged();
        }


        /// <summary>
        /// Throws InvalidOperationException when there is nothing to undo, either no measurements
        /// or a single one with no readings. For example, with measurement A finished and
        /// measurement B still blank, B is removed, its handler detached, A's test-weight reading
        /// cleared, and A returned.
        /// </summary>
        public ExternalRepeatabilityBaseTestMeasurement UndoAddWeightSample()
        {
            if (Measurements.Count < 1)
                throw new InvalidOperationException();

            ExternalRepeatabilityBaseTestMeasurement measurement;
            if (Measurements.Last().IsFinished)
            {
                ((ExternalRepeatabilityBaseTestMeasurement)Measurements.Last()).SetTestWeightWeighing(null);
                measurement = (ExternalRepeatabilityBaseTestMeasurement)Measurements.Last();
            }
            else if (Measurements.Last().EmptyPanWeighing != null)
            {
                ((ExternalRepeatabilityBaseTestMeasurement)Measurements.Last()).SetEmptyPanWeighing(null);
                measurement = (ExternalRepeatabilityBaseTestMeasurement)Measurements.Last();
            }
            else if (Measurements.Count > 1)
            {
                Measurements.Last().PropertyChanged -= Measurement_PropertyChanged;
                Measurements.RemoveAt(ReadOnlyTestMeasurements.Count - 1);
                ((ExternalRepeatabilityBaseTestMeasurement)Measurements.Last()).SetTestWeightWeighing(null);
                measurement = (ExternalRepeatabilityBaseTestMeasurement)Measurements.Last();
            }
            else
                throw new InvalidOperationException();

            RaiseAllPropertiesChanged();

            return measurement;
        }
    }
}
