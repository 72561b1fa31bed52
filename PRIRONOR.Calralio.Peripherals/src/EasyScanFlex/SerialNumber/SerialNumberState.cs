/*
 * Names the serial number activity's states, each mapped to its own instruction.
 */
namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex.SerialNumber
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
