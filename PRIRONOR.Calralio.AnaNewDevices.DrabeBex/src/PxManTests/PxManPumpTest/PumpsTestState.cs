namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxManPumpTest
{
    /// <summary>
    /// Provides all states for the PumpsTestStateMachine
    /// </summary>
    public enum PumpsTestState
    {
        /// <summary>
        /// The filling pump test is started
        /// </summary>
        FillPumpTestStartedState,

        /// <summary>
        /// The rinse pump test is started
        /// </summary>
        RinsePumpTestStartedState,

        /// <summary>
        /// The drying pump test is started
        /// </summary>
        DryPumpTestStartedState,

        /// <summary>
        /// The filling pump is stopped
        /// </summary>
        FillPumpStopState,

        /// <summary>
        /// The rinse pump is stopped
        /// </summary>
        RinsePumpStopState,

        /// <summary>
        /// The drying pump is stopped
        /// </summary>
        DryPumpStopState,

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
        /// Restoring instrument specific mechanics parts
        /// </summary>
        ResetMechanicsState
    }
}
