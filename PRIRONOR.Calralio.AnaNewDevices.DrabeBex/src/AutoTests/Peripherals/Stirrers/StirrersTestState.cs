/*
 * Names a start state for each of six stirrers and shared failed, running, ready and reset states,
 * numbered exactly like PumpsTestState.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Stirrers
{
    public enum StirrersTestState
    {
        Stirrer1TestStartedState = 0,
        Stirrer2TestStartedState,
        Stirrer3TestStartedState,
        Stirrer4TestStartedState,
        Stirrer5TestStartedState,
        Stirrer6TestStartedState,
        StirrerTestFailedState,
        StirrerTestRunningState,
        ReadyState,
        ResetMechanicsState
    }
}
