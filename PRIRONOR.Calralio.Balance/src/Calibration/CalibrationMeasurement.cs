/*
 * Records one calibration measurement as an optional empty-pan weighing and a test-weight
 * weighing, and derives their difference. Both setters call RaiseAllPropertiesChanged, since
 * Deviation and IsFinished are computed from the weighings.
 */
using System;

using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Calibration
{
    public class CalibrationMeasurement : ObservableObject
    {
        public MeasurementType Type { get; }
        public string SampleId { get; }

        public IWeightSample EmptyPanWeighing { get; private set; }
        public IWeightSample TestWeightWeighing { get; private set; }

        /// <summary>
        /// Null until a test weighing exists; with no empty-pan weighing the raw test reading
        /// counts, e.g. test 100.02 and pan 0.01 give 100.01.
        /// </summary>
        public Weight Deviation => TestWeightWeighing == null ? null :
            EmptyPanWeighing == null ? TestWeightWeighing.Reading :
            TestWeightWeighing.Reading - EmptyPanWeighing.Reading;

        public DateTime? Timestamp { get; private set; }

        public bool IsFinished => TestWeightWeighing != null;

        internal CalibrationMeasurement(MeasurementType type, string sampleId)
        {
            Type = type;
            SampleId = sampleId;
        }

        internal void SetEmptyPanWeighing(IWeightSample emptyPanWeighing)
        {
            EmptyPanWeighing = emptyPanWeighing;
            RaiseAllPropertiesChanged();
        }
        internal void SetTestWeightWeighing(IWeightSample testWeightWeighing)
        {
            TestWeightWeighing = testWeightWeighing;
            // Clearing the test weighing also clears the timestamp; DateTime.Now gives local time.
            Timestamp = testWeightWeighing == null ? (DateTime?)null : DateTime.Now;

            RaiseAllPropertiesChanged();
        }

    }
}
