/*
 * Names a start state for each of six pumps and shared failed, running, ready and reset states;
 * ReadyState is 8.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Pumps
{
    public enum PumpsTestState
    {
        Pump1TestStartedState = 0,
        Pump2TestStartedState,
        Pump3TestStartedState,
        Pump4TestStartedState,
        Pump5TestStartedState,
        Pump6TestStartedState,
        PumpTestFailedState,
        PumpTestRunningState,
        ReadyState,
        ResetMechanicsState
    }
}
