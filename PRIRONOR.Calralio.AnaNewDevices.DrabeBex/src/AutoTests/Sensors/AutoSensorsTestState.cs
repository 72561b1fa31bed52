/*
 * Names the sensor self-test states for rack, beaker, smart sensor and safety cover detection,
 * plus rack mounting and the PX vial change and removal states.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Sensors
{
    public enum AutoSensorsTestState
    {
        RackDetectionTestRunningState = 0,
        RackDetectionFailedState,
        MountRackState,
        BeakerDetectionTestAStartedState,
        BeakerDetectionTestBStartedState,
        BeakerDetectionTestARunningState,
        BeakerDetectionTestBRunningState,
        BeakerDetectionFailedState,
        /// <summary>
        /// Numeric order puts these running states (8, 9) before their started states (10, 11), the
        /// reverse of the beaker pair, so comparing values does not rank the steps.
        /// </summary>
        SmartSensorDetectionTestARunningState,
        SmartSensorDetectionTestBRunningState,
        SmartSensorDetectionTestAStartedState,
        SmartSensorDetectionTestBStartedState,
        SmartSensorDetectionFailedState,
        SafetyCoverDetectionTestStartedState,
        SafetyCoverDetectionTestRunningState,
        SafetyCoverDetectionTestFailedState,
        PxBeakerDetectionChangeVialState,
        PxBeakerDetectionRemoveVialState,
        ReadyState,
        ResetMechanicsState
    }
}
