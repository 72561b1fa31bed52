namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxPressureLeakageTests
{
    /// <summary>
    /// Provides all states for the PressureLeakageTestsStateMachine
    /// </summary>
    public enum PressureLeakageTestsState
    {
        /// <summary>
        /// The standard test is started
        /// </summary>
        StandardTestStartedState,

        /// <summary>
        /// The standard test is running
        /// </summary>
        StandardTestRunningState,

        /// <summary>
        /// The standard test is stopped
        /// </summary>
        StandardTestStoppedState,

        /// <summary>
        /// The standard test failed
        /// </summary>
        StandardTestFailedState,

        /// <summary>
        /// Standard test done
        /// </summary>
        StandardTestDoneState,

        /// <summary>
        /// The extended test is started
        /// </summary>
        ExtendedTestStartedState,

        /// <summary>
        /// The extended test is stopped
        /// </summary>
        ExtendedTestStoppedState,

        /// <summary>
        /// The Extended test is running
        /// </summary>
        ExtendedTestRunningState,

        /// <summary>
        /// The Extended test failed
        /// </summary>
        ExtendedTestFailedState,

        /// <summary>
        /// Extended test done
        /// </summary>
        ExtendedTestDoneState,

        /// <summary>
        /// The Px Pressure Leakage tests is ready to work
        /// </summary>
        ReadyState,

        /// <summary>
        /// The Px Pressure Leakage tests is in state reset mechanics
        /// </summary>
        ResetMechanicsState
    }
}
