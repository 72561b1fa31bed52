namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.KfManTests
{
    /// <summary>
    /// Provides all states for the KfManTestsStateMachine
    /// </summary>
    public enum KfManTestsState
    {
        /// <summary>
        /// The Kf oven fan test is started
        /// </summary>
        OvenFanStartedState,

        /// <summary>
        /// The Kf oven fan test is running
        /// </summary>
        OvenFanRunningState,

        /// <summary>
        /// The Kf oven fan test is stopped
        /// </summary>
        OvenFanStoppedState,

        /// <summary>
        /// The Kf oven fan test is failed
        /// </summary>
        OvenFanFailedState,

        /// <summary>
        /// The Kf oven fan test is done
        /// </summary>
        OvenFanDoneState,

        /// <summary>
        /// The Kf stop-valve test is started
        /// </summary>
        StopValveStartedState,

        /// <summary>
        /// The Kf stop-valve test is stopped
        /// </summary>
        StopValveStoppedState,

        /// <summary>
        /// The Kf stop-valve test is running
        /// </summary>
        StopValveRunningState,

        /// <summary>
        /// The Kf stop-valve test is failed
        /// </summary>
        StopValveFailedState,

        /// <summary>
        /// The Kf stop-valve test is done
        /// </summary>
        StopValveDoneState,

        /// <summary>
        /// The Kf heating tube test is started
        /// </summary>
        HeatingTubeStartedState,

        /// <summary>
        /// The Kf heating tube test is stopped
        /// </summary>
        HeatingTubeStoppedState,

        /// <summary>
        /// The Kf heating tube test is running
        /// </summary>
        HeatingTubeRunningState,

        /// <summary>
        /// The Kf heating tube test is failed
        /// </summary>
        HeatingTubeFailedState,

        /// <summary>
        /// The Kf heating tube test is done
        /// </summary>
        HeatingTubeDoneState,

        /// <summary>
        /// The Kf air pump test is started
        /// </summary>
        AirPumpStartedState,

        /// <summary>
        /// The Kf air pump test is running
        /// </summary>
        AirPumpRunningState,

        /// <summary>
        /// The Kf air pump test is failed
        /// </summary>
        AirPumpFailedState,

        /// <summary>
        /// The Kf air pump test is stopped
        /// </summary>
        AirPumpStoppedState,

        /// <summary>
        /// The Kf air pump test is done
        /// </summary>
        AirPumpDoneState,

        /// <summary>
        /// The Kf oven temperature test is started
        /// </summary>
        OvenTempTestStartedState,

        /// <summary>
        /// The Kf oven temperature test is running
        /// </summary>
        OvenTempTestRunningState,

        /// <summary>
        /// The Kf oven temperature test is failed
        /// </summary>
        OvenTempTestFailedState,

        /// <summary>
        /// The Kf oven temperature test is stop
        /// </summary>
        OvenTempTestStoppedState,

        /// <summary>
        /// The Kf oven temperature test is done
        /// </summary>
        OvenTempTestDoneState,

        /// <summary>
        /// The Kf gas flow test is running
        /// </summary>
        GasFlowTestRunningState,

        /// <summary>
        /// The Kf gas flow test is failed
        /// </summary>
        GasFlowTestFailedState,

        /// <summary>
        /// The Kf gas flow test is stopped
        /// </summary>
        GasFlowTestStoppedState,

        /// <summary>
        /// The Kf gas flow test is done
        /// </summary>
        GasFlowTestDoneState,

        /// <summary>
        /// The Kf man tests is ready to work
        /// </summary>
        ReadyState,

        /// <summary>
        /// The Kf man tests is in state reset mechanics
        /// </summary>
        ResetMechanicsState
    }
}
