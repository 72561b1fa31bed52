/*
 * Holds the measurement list of an eccentricity adjustment and keeps each measurement's pass/fail
 * deviation state in step with the whole-adjustment tolerance. New measurements are appended as
 * the pending one, and weight samples go to it through the base class. Deviation states are
 * recomputed after each sample and after each undo. Undo and Reset raise change notifications for
 * every property so bound views refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Adjustment.Eccentricity
{
    /// <summary>
    /// A eccentricity adjustment result
    /// </summary>
    public class EccentricityAdjustmentResult : Calralio.Balance.BaseClasses.Eccentricity.Adjustment.EccentricityAdjustmentBaseResult
    {
        /// <summary>
        /// Base measurement collection
        /// </summary>
        public override ObservableCollection<EccentricityBaseMeasurement> BaseTestMeasurements
        {
            // Creates and stores the backing Measurements collection on first access, so callers
            // never get null.
            get { return this.Measurements ?? (this.Measurements = new ObservableCollection<EccentricityBaseMeasurement>()); }
        }

        /// <summary>
        /// Readonly version of the tests collection
        /// </summary>

        public override ReadOnlyObservableCollection<EccentricityBaseMeasurement> TestMeasurements
        {
            get
            {
                // The wrapper is built once, around the collection BaseTestMeasurements returns at
                // that moment, and then reflects later adds and removals on that collection.
                return _readonlyTestMeasurements ?? (_readonlyTestMeasurements = new ReadOnlyObservableCollection<EccentricityBaseMeasurement>(BaseTestMeasurements));
            }
        }

        /// <summary>
        /// Set a new measurements
        /// </summary>
        /// <param name="refWeight"></param>
        /// <param name="position"></param>
        public override void SetNewMeasurement(Weight refWeight, int position)
        {
            // The new measurement becomes the pending one that later samples fill, and it is
            // appended after any earlier measurements.
            PendingMeasurement = new EccentricityAdjustmentBaseMeasurement(position);
            AddTestMeasurement(PendingMeasurement);
        }

        /// <summary>
        /// Sets the pending status
        /// </summary>
        /// <param name="currentWeightSample"></param>
        public override void SetPendingMeasurement(IWeightSample currentWeightSample)
        {
            base.SetPendingMeasurement(currentWeightSample);
            // Runs after the base class has stored the sample, so pass/fail reflects it.
            SetMeasurementDeviationStates();
        }

        /// <summary>
        /// Remove the last test measurement in a adjustment sequence
        /// </summary>
        public override void UndoAddWeightSample()
        {
            // Undo needs at least two measurements; with none or only one it throws
            // InvalidOperationException. Example: with three measurements where the third is
            // unfinished, the third is detached and removed, and the second is cleared and becomes
            // the pending InProgress measurement. If the third is finished, it is cleared and
            // stays pending instead.
            if (this.BaseTestMeasurements.Count < 1)
            {
                throw new InvalidOperationException();
            }
            if (this.BaseTestMeasurements.Count > 1)
            {
                if (!this.BaseTestMeasurements.Last().IsFinished)
                {
                    // The handler is detached before removal so the dropped measurement no longer
                    // calls EccentricityBaseMeasurement_PropertyChanged.
                    this.BaseTestMeasurements.Last().PropertyChanged -= EccentricityBaseMeasurement_PropertyChanged;
                    this.BaseTestMeasurements.RemoveAt(this.TestMeasurements.Count - 1);
                }

                this.BaseTestMeasurements.Last().ClearMeasurement();

                this.PendingMeasurement = this.BaseTestMeasurements.Last();
                this.PendingMeasurement.StepState = EccentricityBaseMeasurement.EnumStepState.InProgress;
                SetMeasurementDeviationStates();
                this.RaiseAllPropertiesChanged();
                return;
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Reset the measurement results
        /// </summary>
        /// <param name="toleranceWeight"></param>
        /// <param name="numberOfMeasurements"></param>
        public override void Reset(Weight toleranceWeight, int numberOfMeasurements)
        {
            base.Reset(toleranceWeight, numberOfMeasurements);
            // Raised after the base reset so every binding rereads the cleared result.
            this.RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Set the deviation pass/fail states for each measurement comparing it's deviation
        /// to the whole adjustment eccentricitytolerance.
        /// </summary>
        protected override void SetMeasurementDeviationStates()
        {
            // Nothing is graded until a tolerance exists.
            var tolerance = this.EccentricityDeviation;
            if (tolerance == null)
            {
                return;
            }
            foreach (var measurement in this.BaseTestMeasurements)
            {
                // Only Done or Failed measurements that have a deviation are graded. A measurement
                // is Fail only when its rounded deviation equals the rounded tolerance and is
                // above zero. For example, with a tolerance of 0.3, a deviation of 0.3 gives Fail
                // and 0.2 gives Pass; if both are 0, the result is Pass.
                if (measurement.StepState == EccentricityBaseMeasurement.EnumStepState.Done ||
                    measurement.StepState == EccentricityBaseMeasurement.EnumStepState.Failed)
                {
                    if (measurement.Deviation == null)
                    {
                        continue;
                    }
                    (measurement as EccentricityAdjustmentBaseMeasurement).DeviationState =
                    (measurement.Deviation.RoundedValue == tolerance.RoundedValue &&
                    measurement.Deviation.RoundedValue > 0)
                        ? EccentricityAdjustmentBaseMeasurement.EDeviationState.Fail
                        : EccentricityAdjustmentBaseMeasurement.EDeviationState.Pass;
                }
            }
        }
    }
}
