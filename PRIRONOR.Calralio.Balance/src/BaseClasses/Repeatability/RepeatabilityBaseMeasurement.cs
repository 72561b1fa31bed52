/*
 * Holds one repeatability measurement: a test-weight reading, an optional empty-pan reading and
 * the moment the test-weight reading was set. Deviation returns the test reading net of the
 * empty-pan reading, and IsFinished turns true once a test-weight reading exists.
 */
using System;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability
{
    public class RepeatabilityBaseMeasurement : ObservableObject
    {
        public MeasurementType Type { get; set; }

        public string SampleId { get; set; }

        public IWeightSample TestWeightWeighing { get; set; }

        public IWeightSample EmptyPanWeighing { get; set; }

        public DateTime? Timestamp { get; set; }

        public virtual bool IsFinished => TestWeightWeighing != null;

        public Weight Deviation
        {
            get
            {
                if (TestWeightWeighing == null)
                {
                    return null;
                }

                if (EmptyPanWeighing == null)
                {
                    return TestWeightWeighing.Reading;
                }

                // The empty-pan reading is rounded to the test reading's decimals before it is
                // subtracted, and negative decimals are clamped to 0 because Math.Round rejects
                // negative digit counts. For example, a test reading of 100.0004 g at 4 decimals
                // and an empty pan of 0.00006 g gives 100.0004 - 0.0001 = 100.0003 at 4 decimals.
                return new Weight(
                    TestWeightWeighing.Reading.Gram -
                        Math.Round(EmptyPanWeighing.Reading.Gram,
                            TestWeightWeighing.Reading.Decimals < 0 ? 0 : TestWeightWeighing.Reading.Decimals),
                    TestWeightWeighing.Reading.Decimals < 0 ? 0 : TestWeightWeighing.Reading.Decimals);
            }
        }

        internal RepeatabilityBaseMeasurement(MeasurementType type, string sampleId)
        {
            Type = type;
            SampleId = sampleId;
        }

        public virtual void SetEmptyPanWeighing(IWeightSample emptyPanWeighing)
        {
            EmptyPanWeighing = emptyPanWeighing;
        }

        public virtual void SetTestWeightWeighing(IWeightSample testWeightWeighing)
        {
            TestWeightWeighing = testWeightWeighing;
            // Timestamp follows the test-weight reading, so passing null clears both of them.
            Timestamp = testWeightWeighing != null ? DateTime.Now : (DateTime?) null;
        }
    }
}
