/*
 * Holds the three weighings of a mass-comparator sensitivity test: empty pan, with test weight,
 * and after the test weight is removed. Each weighing is stored with its own timestamp and
 * temperature. Each Set method stores a sample, stamps it with the current time (or clears the
 * stamp when the sample is null) and raises change notifications. The difference and deviation are
 * computed on read and stay null until all three weighings are present.
 */
using System;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.MC
{
    public class McSensitivityTestMeasurement : SensitivityTestBaseMeasurement
    {
        /// <summary>
        /// Decimal count given to the second constructor; it stays 0 when the one-argument
        /// constructor is used.
        /// </summary>
        private readonly int _decimalReadability;

        public Weighing.IWeightSample WithoutTestWeightWeighing { get; private set; }

        public DateTime? TimestampWithTestWgt { get; private set; }
        public DateTime? TimestampWoTestWgt { get; private set; }

        public decimal? TemperatureEmptyPan { get; private set; }
        public decimal? TemperatureWithTestWgt { get; private set; }
        public decimal? TemperatureWoTestWgt { get; private set; }

        public override Weighing.Weight Difference
        {
            get
            {
                // Takes the test-weight reading minus the mean of the two no-load readings, with
                // one more decimal than the empty-pan reading. Example: empty 0.0002 g, loaded
                // 10.0005 g, unloaded 0.0004 g gives 10.0005 − 0.0003 = 10.0002 g at 5 decimals.
                return EmptyPanWeighing != null && TestWeightWeighing != null && WithoutTestWeightWeighing != null
                    ? new Weighing.Weight((TestWeightWeighing.Reading - (EmptyPanWeighing.Reading + WithoutTestWeightWeighing.Reading) / 2).Gram, (EmptyPanWeighing != null ? EmptyPanWeighing.Reading.Decimals : _decimalReadability) + 1)
                    : null;
            }
        }

        public override Weighing.Weight Deviation
        {
            get
            {
                // Difference minus the reference weight, at the same precision. Continuing the
                // example with a 10 g reference gives 0.0002 g.
                return EmptyPanWeighing != null && TestWeightWeighing != null && WithoutTestWeightWeighing != null
                    ? new Weighing.Weight((Difference - ReferenceWeight).Gram, (EmptyPanWeighing != null ? EmptyPanWeighing.Reading.Decimals : _decimalReadability) + 1)
                    : null;
            }
        }

        internal McSensitivityTestMeasurement(Weighing.Weight refWeight)
            : base(refWeight)
        {
        }

        internal McSensitivityTestMeasurement(Weighing.Weight refWeight, int decimals)
            : base(refWeight)
        {
            _decimalReadability = decimals;
        }

        internal void SetEmptyPanWeighing(Weighing.IWeightSample emptyPanWeighing, decimal? temperature)
        {
            EmptyPanWeighing = emptyPanWeighing;
            RaisePropertyChanged(nameof(EmptyPanWeighing));

            // Passing null clears the weighing, its timestamp and its temperature together; undo
            // and reset rely on this.
            Timestamp = emptyPanWeighing == null ? (DateTime?)null : DateTime.Now;
            RaisePropertyChanged(nameof(Timestamp));

            TemperatureEmptyPan = temperature;
            RaisePropertyChanged(nameof(TemperatureEmptyPan));
        }

        internal void SetTestWeightWeighing(Weighing.IWeightSample testWeightWeighing, decimal? temperature)
        {
            TestWeightWeighing = testWeightWeighing;
            RaisePropertyChanged(nameof(TestWeightWeighing));

            TimestampWithTestWgt = testWeightWeighing == null ? (DateTime?)null : DateTime.Now;
            RaisePropertyChanged(nameof(TimestampWithTestWgt));
            
            TemperatureWithTestWgt = temperature;
            RaisePropertyChanged(nameof(TemperatureWithTestWgt));
        }

        internal void SetWithoutTestWeightWeighing(Weighing.IWeightSample withoutTestWeightWeighing, decimal? temperature)
        {
            WithoutTestWeightWeighing = withoutTestWeightWeighing;
            RaisePropertyChanged(nameof(WithoutTestWeightWeighing));

            TimestampWoTestWgt = withoutTestWeightWeighing == null ? (DateTime?)null : DateTime.Now;
            RaisePropertyChanged(nameof(TimestampWoTestWgt));

            TemperatureWoTestWgt = temperature;
            RaisePropertyChanged(nameof(TemperatureWoTestWgt));
        }
    }
}
