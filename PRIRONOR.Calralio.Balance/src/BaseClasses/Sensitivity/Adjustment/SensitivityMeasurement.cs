namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment
{
    using Record;
    using System;

    /// <summary>
    /// Measurement
    /// </summary>
    public class SensitivityMeasurement : ObservableObject
    {
        /// <summary>
        /// Step State
        /// </summary>
        public enum EnumStepState
        {
            /// <summary>
            /// Default value; the activity itself creates steps as InProgress and never assigns
            /// None.
            /// </summary>
            None,
            /// <summary>
            /// The only state the activity closes when a new step starts; Timeout, Canceled and
            /// Aborted are never overwritten.
            /// </summary>
            InProgress,
            Done,
            Timeout,
            Canceled,
            Aborted,
            Failed
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SensitivityMeasurement"/> class.
        /// </summary>
        /// <param name="stepName">Name of the step.</param>
        /// <param name="stepState">State of the step.</param>
        /// <param name="timeStamp">The timestamp.</param>
        public SensitivityMeasurement(SensitivityAdjustmentState stepName, EnumStepState stepState, DateTime timeStamp)
        {
            StepName = stepName;
            StepState = stepState;
            Timestamp = timeStamp;
        }

        /// <summary>
        /// The state for this step, if not done. see previous item
        /// </summary>
        public EnumStepState StepState { get; set; }

        /// <summary>
        /// TimeStamp of the measurement
        /// </summary>
        public DateTime? Timestamp { get; set; }

        /// <summary>
        /// The mainstep
        /// </summary>
        public SensitivityAdjustmentState StepName { get; set; }
    }
}
