namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.Test.Repeatability
{
    /// <summary>
    /// The repeatability state.
    /// </summary>
    public enum RepeatabilityState
    {
        /// <summary>
        /// The ready state.
        /// </summary>
        Ready = 0,

        /// <summary>
        /// The motor running.
        /// </summary>
        MotorRunning = 1,

        /// <summary>
        /// FAILED - if an error occurs
        /// </summary>
        Error = 2,

        /// <summary>
        /// The repeatability test error. // ReadyToFinishWithError
        /// </summary>
        RepeatabilityTestError = 3,

        /// <summary>
        /// The mount own containers. // Befestigen Sie bitte alle eigenen Wägebehälter
        /// </summary>
        MountOwnContainers = 4,

        /// <summary>
        /// The repeatability test started. // ReadyToFinish
        /// </summary>
        RepeatabilityTestStarted = 5,

        /// <summary>
        /// The repeatability test running. // ReadyToFinish - START while test is running 
        /// </summary>
        RepeatabilityTestRunning = 6,

        /// <summary>
        /// The ready to finish state. // CONFIRMED while test finished
        /// </summary>
        ReadyToFinish,

        /// <summary>
        /// The repeatability test finished. // ReadyToFinish
        /// </summary>
        RepeatabilityTestFinished = 8,

        /// <summary>
        /// Do the zero state. // Do Zero State
        /// </summary>
        DoZeroState = 9,

        /// <summary>
        /// The wrong unit state. // Unit is in WRONG State
        /// </summary>
        WrongUnitState = 10,

        /// <summary>
        /// Switching mode // Unit is in Switching Mode
        /// </summary>
        SwitchingMode = 11,

        /// <summary>
        /// Awaiting approved mode switch
        /// </summary>
        AwaitingApprovedModeSwitch = 12,
        // Other names the code uses for these values.
        Viewer = SwitchingMode, UnexpectedBalanceMode = 13
    }
}
