namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Pumps
{
    /// <summary>
    /// Provides all states for the PumpsTestStateMachine
    /// </summary>
    public enum PumpsTestState
    {
        /// <summary>
        /// The pump 1 test is started in CW direction
        /// </summary>
        Pump1CwTestStartedState,

        /// <summary>
        /// The pump 2 test is started in CW direction
        /// </summary>
        Pump2CwTestStartedState,

        /// <summary>
        /// The pump 3 test is started in CW direction
        /// </summary>
        Pump3CwTestStartedState,

        /// <summary>
        /// The pump 4 test is started in CW direction
        /// </summary>
        Pump4CwTestStartedState,

        /// <summary>
        /// The pump 5 test is started in CW direction
        /// </summary>
        Pump5CwTestStartedState,

        /// <summary>
        /// The pump 6 test is started in CW direction
        /// </summary>
        Pump6CwTestStartedState,

        /// <summary>
        /// The pump 1 test is started in CCW direction
        /// </summary>
        Pump1CcwTestStartedState,

        /// <summary>
        /// The pump 2 test is started in CCW direction
        /// </summary>
        Pump2CcwTestStartedState,

        /// <summary>
        /// The pump 3 test is started in CCW direction
        /// </summary>
        Pump3CcwTestStartedState,

        /// <summary>
        /// The pump 4 test is started in CCW direction
        /// </summary>
        Pump4CcwTestStartedState,

        /// <summary>
        /// The pump 5 test is started in CCW direction
        /// </summary>
        Pump5CcwTestStartedState,

        /// <summary>
        /// The pump 6 test is started in CCW direction
        /// </summary>
        Pump6CcwTestStartedState,

        /// <summary>
        /// The pump 1 is stopped
        /// </summary>
        StopPump1StartedState,

        /// <summary>
        /// The pump 2 is stopped
        /// </summary>
        StopPump2StartedState,

        /// <summary>
        /// The pump 3 is stopped
        /// </summary>
        StopPump3StartedState,

        /// <summary>
        /// The pump 4 is stopped
        /// </summary>
        StopPump4StartedState,

        /// <summary>
        /// The pump 5 is stopped
        /// </summary>
        StopPump5StartedState,

        /// <summary>
        /// The pump 6 is stopped
        /// </summary>
        StopPump6StartedState,

        /// <summary>
        /// The pump test is failed
        /// </summary>
        PumpTestFailedState,

        /// <summary>
        /// The pump test is running
        /// </summary>
        PumpTestRunningState,

        /// <summary>
        /// The state machine is ready to work
        /// </summary>
        ReadyState,

        /// <summary>
        /// Reset mechanics state
        /// </summary>
        ResetMechanicsState
    }
}
