/*
 * Lists the pump module test states: preparation, running, timed waiting, pass or fail,
 * cancellation, and the error, leakage and over-pressure cases.
 */
namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule
{
    public enum Ql3PumpModuleTestState
    {
        ReadyState,
        IdleState,
        InPreparationState,
        ErrorState,
        ReadyToFinishState,
        FinishState,
        RunningState,
        CancelledState,
        TestInRunningState,
        WaitTestTimeState,
        TimeIsUpState,
        TestFailedState,
        TestPassedState,
        LeakageErrorState,
        OverPressureState
    }
}
