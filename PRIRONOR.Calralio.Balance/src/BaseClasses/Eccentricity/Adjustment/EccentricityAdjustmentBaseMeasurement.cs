/*
 * Holds one adjustment reading at a pan position. SetTestWeightWeighing records the sample,
 * computes signed and absolute deviations from a reference, and marks the step Done or Failed
 * against the tolerance. DeviationState is assigned from outside by the result's ranking and reset
 * to None on clearing.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using System;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment
{
    public class EccentricityAdjustmentBaseMeasurement : EccentricityBaseMeasurement
    {
        private EDeviationState _deviationState;

        public enum EDeviationState
        {
            None,
            Normal,
            Biggest,
            // Other names the code uses for these values.
            Pass,
            Fail
        }

        #region Construction and destruction                

        public EccentricityAdjustmentBaseMeasurement(int position)
          : base(position)
        {
           DeviationState = EDeviationState.None;
        }

        #endregion       

        #region Public Methods

        /// <summary>
        /// This method has no override, so a call through an EccentricityBaseMeasurement reference
        /// runs only the base method and leaves DeviationState unchanged.
        /// </summary>
        internal void ClearMeasurement()
        {
            DeviationState = EDeviationState.None;

            base.ClearMeasurement();
        }
      
        internal override void SetTestWeightWeighing(IWeightSample testWeightWeighing, Weight referenceWeight, Weight toleranceWeight)
        {
            TestWeightWeighing = testWeightWeighing;
            MeasurementWeight = TestWeightWeighing.Reading;
            DisplayUnit = TestWeightWeighing.DisplayUnit;

            if (referenceWeight != null)
            {
                // Deviation is reading minus reference, keeping the reference's decimals. Example:
                // 100.0003 g against 100.0000 g gives +0.0003 g. Only a signed deviation above the
                // tolerance marks the step Failed, so a negative deviation of any size leaves it
                // Done.
                Deviation = new Weight(TestWeightWeighing.Reading.Gram - referenceWeight.Gram, referenceWeight.Decimals);

                if (!(Deviation > toleranceWeight))
                {
                    StepState = EnumStepState.Done;
                }
                else
                {
                    StepState = EnumStepState.Failed;
                }

                DeviationAbs = new Weight(Math.Abs(TestWeightWeighing.Reading.Gram - referenceWeight.Gram), referenceWeight.Decimals);
            }
            else
            {
                // Without a reference there is no deviation, and the step is Done.
                Deviation = DeviationAbs = null;

                StepState = EnumStepState.Done;
            }

            Timestamp = testWeightWeighing == null ? null : (DateTime?)DateTime.Now;

            RaiseAllPropertiesChanged();
        }

        #endregion

        #region Public Properties

        public Weight DeviationAbs { get; protected set; }

        public EDeviationState DeviationState
        {
            get { return _deviationState; }
            set
            {
                _deviationState = value;
                RaisePropertyChanged(nameof(DeviationState));
            }
        }

        #endregion      
    }
}
