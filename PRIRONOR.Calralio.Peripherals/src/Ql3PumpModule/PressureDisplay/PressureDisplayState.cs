/*
 * The pressure display is either showing pressure or offline.
 */
namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.PressureDisplay
{
    public enum PressureDisplayState
    {
        DisplayingPressure,
        Offline
    }
}
