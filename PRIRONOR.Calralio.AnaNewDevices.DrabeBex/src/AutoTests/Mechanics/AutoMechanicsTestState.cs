/*
 * Names running and failed states for tower, arm and rack self-tests; ReadyState, RemoveRackState
 * and ResetMechanicsState hold 8, 12 and 13, as in ArmRackAdjustmentState.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Mechanics
{
    public enum AutoMechanicsTestState
    {
        TowerATestRunningState = 0,
        TowerBTestRunningState,
        ArmATestRunningState,
        ArmBTestRunningState,
        TowerATestFailedState,
        TowerBTestFailedState,
        ArmATestFailedState,
        ArmBTestFailedState,
        ReadyState,
        RackTestFailedState,
        RackTestRunningState,
        RackTestDoneState,
        RemoveRackState,
        ResetMechanicsState
    }
}
