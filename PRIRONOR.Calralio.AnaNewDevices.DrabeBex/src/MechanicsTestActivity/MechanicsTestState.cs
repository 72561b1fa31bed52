namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.MechanicsTestActivity
{
    /// <summary>
    /// Provides all states for the MechanicsTestStateMachine
    /// </summary>
    public enum MechanicsTestState
    {
        /// <summary>
        /// The rack rotation test in CCW direction is failed
        /// </summary>
        RackCcwFailedTestState,

        /// <summary>
        /// The rack rotation test in CW direction is failed
        /// </summary>
        RackCwFailedTestState,

        /// <summary>
        /// The tower test A is started
        /// </summary>
        TowerATestState,

        /// <summary>
        /// The tower test B is started
        /// </summary>
        TowerBTestState,

        /// <summary>
        /// The Arm A test is started
        /// </summary>
        ArmATestState,

        /// <summary>
        /// The Arm B test is started
        /// </summary>
        ArmBTestState,

        /// <summary>
        /// The Tower A test failed
        /// </summary>
        TowerATestFailedState,

        /// <summary>
        /// The Tower B test failed
        /// </summary>
        TowerBTestFailedState,

        /// <summary>
        /// The Arm A test failed
        /// </summary>
        ArmATestFailedState,

        /// <summary>
        /// The Arm B test failed
        /// </summary>
        ArmBTestFailedState,

        /// <summary>
        /// The Mechanics test state machine is ready to work
        /// </summary>
        ReadyState,

        /// <summary>
        /// The rack is turning CW
        /// </summary>
        RackIsTurningCwState,

        /// <summary>
        /// The rack is turning CCW
        /// </summary>
        RackIsTurningCcwState,

        /// <summary>
        /// The rack test is done
        /// </summary>
        RackTestDoneState,

        /// <summary>
        /// Remove the rack to get the rack type
        /// </summary>
        RemoveRackState,

        /// <summary>
        /// Reset mechanics state
        /// </summary>
        ResetMechanicsState
    }
}
