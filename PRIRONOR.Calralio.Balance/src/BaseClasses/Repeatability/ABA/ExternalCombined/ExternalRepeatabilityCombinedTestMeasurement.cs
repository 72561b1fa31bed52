/*
 * Measurement row for the combined test. It adds a reading taken without the test weight and the
 * absolute difference between a weighed reading and that reading. ComputeDifferenceAbsolute uses
 * the A reading when there is one, otherwise the B reading. Undo clears the latest item first, in
 * the order A, B, then the without-weight reading, and then runs the base undo.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined
{
    public class ExternalRepeatabilityCombinedTestMeasurement : RepeatabilityAbaTestMeasurement
    {
        private IWeightSample _withoutWeight;
        private Weight _differenceAbsolute;

        internal ExternalRepeatabilityCombinedTestMeasurement(int number, MeasurementType measureType)
            : base(number, measureType)
        {
        }
        
        /// <summary>
        /// A row is empty only when its without-weight reading is also missing.
        /// </summary>
        public override bool IsEmpty { get { return WithoutWeight == null && base.IsEmpty; } }

        public IWeightSample WithoutWeight
        {
            get { return _withoutWeight; }
            set
            {
                _withoutWeight = value;
                RaisePropertyChanged(nameof(WithoutWeight));
            }
        }

        public Weight DifferenceAbsolute
        {
            get { return _differenceAbsolute; }
            set
            {
                _differenceAbsolute = value;
                RaisePropertyChanged(nameof(DifferenceAbsolute));
            }
        }

        public void SetReadingWithoutTestWeightSample(IWeightSample weightSample)
        {
            WithoutWeight = weightSample;
        }

        /// <summary>
        /// This does nothing until the without-weight reading exists. For example, an A reading of
        /// 100.002 g and a without-weight reading of 0.001 g give 100.001 g. If neither A nor B is
        /// set, the previous DifferenceAbsolute stays unchanged.
        /// </summary>
        public void ComputeDifferenceAbsolute()
        {
            if (_withoutWeight == null)
            {
                return;
            }

            if (AReading != null)
            {
                DifferenceAbsolute = AReading.Reading - _withoutWeight.Reading;
            }
            else if (BReading != null)
            {
                DifferenceAbsolute = BReading.Reading - _withoutWeight.Reading;
            }
        }
        
        /// <summary>
        /// Each call clears at most one of the items named here and then always calls base.Undo as
        /// well.
        /// </summary>
        public override void Undo()
        {
            if (AReading != null)
            {
                SetAReading(null);
                Difference = null;
                DifferenceAbsolute = null;
            }
            else if (BReading != null)
            {
                SetBReading(null);
                Difference = null;
                DifferenceAbsolute = null;
            }
            else if (WithoutWeight != null)
            {
                WithoutWeight = null;
            }
            base.Undo();
        }
    }
}
