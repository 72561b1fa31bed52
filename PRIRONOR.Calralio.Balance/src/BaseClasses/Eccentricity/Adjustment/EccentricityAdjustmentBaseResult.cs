/*
 * Collects the adjustment measurements and derives the overall result from them. The largest
 * absolute deviation among finished positions above 1 is compared with the tolerance to give
 * Passed, Failed or Undetermined. Each new measurement is appended as the pending one, and after
 * each sample the measurements are ranked so the largest deviation is flagged Biggest. Undo drops
 * an unfinished last entry and reopens the previous one.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment
{
    public class EccentricityAdjustmentBaseResult : EccentricityBaseResult
    {         
        #region Public Properties        

        public override ObservableCollection<EccentricityBaseMeasurement> BaseTestMeasurements
        {
            get
            {
                // Both collections are created on first read. The read-only view wraps the same
                // list, so it follows every change made through BaseTestMeasurements.
                return Measurements ?? (Measurements = new ObservableCollection<EccentricityBaseMeasurement>());
            }
        }

        public override ReadOnlyObservableCollection<EccentricityBaseMeasurement> TestMeasurements
        {
            get
            {
                return _readonlyTestMeasurements ?? (_readonlyTestMeasurements = new ReadOnlyObservableCollection<EccentricityBaseMeasurement>(BaseTestMeasurements));
            }
        }

        public Weight EccentricityDeviationAbs
        {
            get
            {
                // At least two finished measurements are needed, but only positions above 1 enter
                // the maximum. Example: finished positions 1, 2 and 3 with absolute deviations
                // 0.0001, 0.0004 and 0.0002 g give 0.0004 g.
                if (BaseTestMeasurements.Count(m => m.IsFinished) >= 2)
                {
                    return BaseTestMeasurements.Where(m => m.IsFinished && m.Position > 1).Select(m => ((EccentricityAdjustmentBaseMeasurement)m).DeviationAbs).Max();
                }
                else
                {
                    return null;
                }
            }
        }

        public override TestResult TestResult
        {
            get
            {
                // The rounded deviation is compared with ToleranceWeight.Gram, so a deviation
                // equal to the tolerance passes.
                if (EccentricityDeviationAbs == null)
                {
                    return TestResult.Undetermined;
                }
                else if (EccentricityDeviationAbs.RoundedValue <= ToleranceWeight.Gram)
                {
                    return TestResult.Passed;
                }
                else
                {
                    return TestResult.Failed;
                }
            }
        }

        #endregion
       
        #region Construction and destruction

        public EccentricityAdjustmentBaseResult()
        {
        }

        #endregion

        #region Public Methods

        public override void SetNewMeasurement(Weight refWeight, int position)
        {
            PendingMeasurement = new EccentricityAdjustmentBaseMeasurement(position);

            AddTestMeasurement(PendingMeasurement);
        }

        public override void SetPendingMeasurement(IWeightSample currentWeightSample)
        {
            base.SetPendingMeasurement(currentWeightSample);

            SetMeasurementDeviationStates();
        }

        /// <summary>
        /// With fewer than two measurements this throws, so the first one cannot be undone.
        /// Otherwise an unfinished last entry is unsubscribed and removed, and the new last one is
        /// cleared and reopened as the InProgress pending step. Example: three entries with the
        /// third pending leave two, with the second pending again.
        /// </summary>
        public override void UndoAddWeightSample()
        {
            if (TestMeasurements.Count < 1)
            {
                throw new InvalidOperationException();
            }
            else if (TestMeasurements.Count > 1)
            {
                if (!TestMeasurements.Last().IsFinished)
                {
                    TestMeasurements.Last().PropertyChanged -= EccentricityBaseMeasurement_PropertyChanged;
                    BaseTestMeasurements.RemoveAt(TestMeasurements.Count - 1);
                }

                BaseTestMeasurements.Last().ClearMeasurement();
                PendingMeasurement = BaseTestMeasurements.Last();
                PendingMeasurement.StepState = EccentricityBaseMeasurement.EnumStepState.InProgress;

                SetMeasurementDeviationStates();

                RaiseAllPropertiesChanged();
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        public override void Reset(Weight toleranceWeight, int numberOfMeasurements)
        {
            base.Reset(toleranceWeight, numberOfMeasurements);

            RaiseAllPropertiesChanged();
        }

        #endregion        

        #region Protected Methods

        /// <summary>
        /// Signed rounded deviations are compared with EccentricityDeviation. A measurement is
        /// Biggest only if it equals that value and is positive; otherwise it is Normal. Pending
        /// measurements, those without a deviation, and every measurement while
        /// EccentricityDeviation is null keep their state.
        /// </summary>
        protected virtual void SetMeasurementDeviationStates()
        {
            Weight maximumDeviation = EccentricityDeviation;
            
            if (maximumDeviation != null)
            {
                foreach (var m in BaseTestMeasurements)
                {
                    if ((m.StepState == EccentricityBaseMeasurement.EnumStepState.Done || 
                        m.StepState == EccentricityBaseMeasurement.EnumStepState.Failed)
                        && m.Deviation != null)
                    {
                        ((EccentricityAdjustmentBaseMeasurement)m).DeviationState =
                            (m.Deviation.RoundedValue == maximumDeviation.RoundedValue && m.Deviation.RoundedValue > 0) ?
                            EccentricityAdjustmentBaseMeasurement.EDeviationState.Biggest :
                            EccentricityAdjustmentBaseMeasurement.EDeviationState.Normal;
                    }
                }
            }
        }

        #endregion
    }
}
