/*
 * Holds one recorded adjustment step: the state it belongs to, how far it got and when. It derives
 * from ObservableObject, though its own auto-properties raise no notifications.
 */
using System;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity
{
    public class LevelSensitivityMeasurement : ObservableObject
    {
        public LevelSensitivityMeasurement(LevelSensitivityAdjustmentState stepName, EnumStepState stepState, DateTime timeStamp)
        {
            StepName = stepName;
            StepState = stepState;
            Timestamp = timeStamp;
        }

        public EnumStepState StepState { get; set; }

        /// <summary>
        /// Nullable, though the constructor always assigns a value.
        /// </summary>
        public DateTime? Timestamp { get; set; }

        public LevelSensitivityAdjustmentState StepName { get; set; }

        public enum EnumStepState
        {
            None,
            InProgress,
            Done,
            Timeout,
            Canceled,
            Aborted,
            Failed
        }
    }
}
