namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Stirrers
{
    /// <summary>
    /// Provides all states for the StirrersTestStateMachine
    /// </summary>
    public enum StirrersTestState
    {
        /// <summary>
        /// The stirrer 1 test is started
        /// </summary>
        Stirrer1TestStartedState,

        /// <summary>
        /// The stirrer 2 test is started
        /// </summary>
        Stirrer2TestStartedState,

        /// <summary>
        /// The stirrer 3 test is started
        /// </summary>
        Stirrer3TestStartedState,

        /// <summary>
        /// The stirrer 4 test is started
        /// </summary>
        Stirrer4TestStartedState,

        /// <summary>
        /// The stirrer 5 test is started
        /// </summary>
        Stirrer5TestStartedState,

        /// <summary>
        /// The stirrer 6 test is started
        /// </summary>
        Stirrer6TestStartedState,

        /// <summary>
        /// The stirrer 1 is stopped
        /// </summary>
        StopStirrer1StartedState,

        /// <summary>
        /// The stirrer 2 is stopped
        /// </summary>
        StopStirrer2StartedState,

        /// <summary>
        /// The stirrer 3 is stopped
        /// </summary>
        StopStirrer3StartedState,

        /// <summary>
        /// The stirrer 4 is stopped
        /// </summary>
        StopStirrer4StartedState,

        /// <summary>
        /// The stirrer 5 is stopped
        /// </summary>
        StopStirrer5StartedState,

        /// <summary>
        /// The stirrer 6 is stopped
        /// </summary>
        StopStirrer6StartedState,

        /// <summary>
        /// The stirrer test is failed
        /// </summary>
        StirrerTestFailedState,

        /// <summary>
        /// The Stirrer test is in state running
        /// </summary>
        StirrerTestRunningState,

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
