namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    /// <summary>
    /// Enum for the current state of the activity.
    /// </summary>
    public enum CalibrationActivityState
    {
        /// <summary>
        /// States of a calibration activity.
        /// </summary>
        Initializing,
        SelectingCalibrationTools,
        SavingSelectedTools,
        Calibrating,
        Error,
        Finished
    }
}
