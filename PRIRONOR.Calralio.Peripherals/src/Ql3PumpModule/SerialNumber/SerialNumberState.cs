/*
 * Names the pump module serial number activity's states, the same set as the EasyScanFlex one.
 */
namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.SerialNumber
{
    public enum SerialNumberState
    {
        Editing,
        SwitchingMode,
        AwaitingModeSwitch,
        Loading,
        Error,
        Finished
    }

}
