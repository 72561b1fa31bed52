using System;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
{
    /// <summary>
    /// Represents a single measurent of eccentricity.
    /// </summary>
    public class EccentricityBaseMeasurement : ObservableObject
    {
        /// <summary>
        /// Gets the weighing of the test weight during measurement.
        /// </summary>
        public IWeightSample TestWeightWeighing { get; protected set; }

        /// <summary>
        /// Indicates the state of the measurement.
        /// Possible values are:
        /// 0 = None
        /// 1 = Measurement in progress (yellow)
        /// 2 = Measurement is OK (green)
        /// 3 = Measurement timed out (red)
        /// 4 = Measurement is cancled (red)
        /// 5 = Measurement is aborted (red)
        /// 6 = Deviation is larger than tolerance (red).
        /// </summary>
        private EccentricityBaseMeasurement.EnumStepState _stepState;
        public EccentricityBaseMeasurement.EnumStepState StepState
        {
            get { return _stepState; }
            // Only the step state raises its own change notification; the other properties rely on
            // RaiseAllPropertiesChanged.
            set { _stepState = value; RaisePropertyChanged("StepState"); }
        }

        /// <summary>
        /// Gets the position of the measurement.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Gets the measured weight of the test weight.
        /// </summary>
        public Weight MeasurementWeight { get; set; }

        /// <summary>
        /// Gets the deviation from the reference measurement.
        /// </summary>
        public Weight Deviation { get; protected set; }

        /// <summary>
        /// Gets the timestamp of the measurement.
        /// </summary>
        public DateTime? Timestamp { get; protected set; }

        /// <summary>
        /// Gets the display unit of the weight, i.e. mg.
        /// </summary>
        public Unit DisplayUnit { get; protected set; }

        /// <summary>
        /// Gets if the measurement is finished (if it succeeded or if it was aborted).
        /// </summary>
        public bool IsFinished
        {
            get
            {
                // Timeout and InProgress do not count as finished, even though a timeout is shown
                // in red.
                return StepState == EnumStepState.Done
                  || StepState == EnumStepState.Failed
                  || StepState == EnumStepState.Canceled
                  || StepState == EnumStepState.Aborted;
            }
        }

        /// <summary>
        /// Indicates the state of a specific eccentricity measurement.
        /// </summary>
        public enum EnumStepState
        {
            None = 0,
            InProgress = 1,
            Done = 2,
            Timeout = 3,
            Canceled = 4,
            Aborted = 5,
            Failed = 6
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EccentricityBaseMeasurement"/> class.
        /// </summary>
        /// <param name="position">The position.</param>
        internal EccentricityBaseMeasurement(int position)
        {
            // A new measurement starts as in progress, not None; only ClearMeasurement sets it to
            // None.
            StepState = EnumStepState.InProgress;
            Position = position;
        }

        /// <summary>
        /// Sets the test weight weighing for the measurement.
        /// </summary>
        /// <param name="testWeightWeighing">The test weight weighing.</param>
        /// <param name="referenceWeight">The reference weight.</param>
        /// <param name="toleranceWeight">The tolerance weight.</param>
        internal virtual void SetTestWeightWeighing(IWeightSample testWeightWeighing, Weight referenceWeight, Weight toleranceWeight)
        {
            TestWeightWeighing = testWeightWeighing;
            MeasurementWeight = TestWeightWeighing.Reading;
            DisplayUnit = TestWeightWeighing.DisplayUnit;
            if (referenceWeight != null)
            {
                // Absolute difference, so a reading 0.3 mg above or below the reference gives the
                // same 0.3 mg deviation. The deviation keeps the reference weight's decimals, not
                // the reading's.
                Deviation = new Weight(Math.Abs(referenceWeight.Gram - TestWeightWeighing.Reading.Gram), referenceWeight.Decimals);
                // A deviation exactly equal to the tolerance still passes; only a strictly larger
                // one fails.
                if (!(Deviation > toleranceWeight))
                {
                    StepState = EnumStepState.Done;
                }
                else
                {
                    StepState = EnumStepState.Failed;
                }
            }
            else
            {
                // Without a reference weight no deviation can be computed, so the step counts as
                // done and is never judged against the tolerance.
                Deviation = null;
                StepState = EnumStepState.Done;
            }
            // The reading above is taken from the weighing before this check, so the timestamp is
            // only set after a completed evaluation.
            Timestamp = testWeightWeighing == null ? (DateTime?)null : DateTime.Now;
            // Most properties use plain setters that do not notify, so one notification for all of
            // them refreshes the user interface after the update.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Clears the eccentricity measurement.
        /// </summary>
        internal virtual void ClearMeasurement()
        {
            TestWeightWeighing = null;
            MeasurementWeight = null;
            Deviation = null;
            // Clearing leaves Position and DisplayUnit unchanged, so the step can be measured
            // again at the same position.
            StepState = EnumStepState.None;
            Timestamp = null;
            RaiseAllPropertiesChanged();
        }
    }
}
