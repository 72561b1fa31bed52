/*
 * Names the phases of the manual pump stirrer test. The view model switches on these values to
 * choose the instruction text and to enable commands and Proceed; some values, such as
 * RunningState, match no case there.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest
{
    public enum PumpStirrerManTestState
    {
        RackCcwTestState,
        RackCwTestState,
        RackCcwFailedTestState,
        RackCwFailedTestState,
        TowerATestState,
        TowerBTestState,
        ArmATestState,
        ArmBTestState,
        TowerATestFailedState,
        TowerBTestFailedState,
        ArmATestFailedState,
        ArmBTestFailedState,
        ReadyState,
        RunningState,
        StoppingState,
        RackIsTurningState,
        RackTestDoneState,
        RemoveRackState,
        ErrorState,
        ReadyToFinishState,
        ResetMechanicsState
    }
}
