namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule
{
    /// <summary>
    /// Lists the pump controller states, including error, wrong parameter, leakage and
    /// over-pressure.
    /// </summary>
    public enum Ql3PumpCtrlState
    {
        Ready,
        Running,
        Error,
        TestIsRunning,
        WrongParameter,
        LeakageErrorState,
        OverPressureState
    }
}
