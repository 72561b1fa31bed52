/*
 * Names a start state for each of four cover-ups, shared running, failed and done states, and
 * ready and reset; the default value 0 is CoverUp1TestStartedState.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.CoverUps
{
    public enum CoverUpsTestState
    {
        CoverUp1TestStartedState = 0,
        CoverUp2TestStartedState,
        CoverUp3TestStartedState,
        CoverUp4TestStartedState,
        CoverUpTestFailedState,
        CoverUpTestRunningState,
        ReadyState,
        ResetMechanicsState,
        CoverUpTestDoneState
    }
}
