namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxManValveTest
{
    /// <summary>
    /// Provides all states for the PxManValveTestStateMachine
    /// </summary>
    public enum PxManValveState
    {
        /// <summary>
        /// The Px valve test failed
        /// </summary>
        ValveTestFailedState,

        /// <summary>
        /// The Px valve test running
        /// </summary>
        ValveTestRunningState,

        /// <summary>
        /// The Px man valve test is ready to work
        /// </summary>
        ReadyState,

        /// <summary>
        /// The Px man valve test is in state reset mechanics
        /// </summary>
        ResetMechanicsState,
    }
}
