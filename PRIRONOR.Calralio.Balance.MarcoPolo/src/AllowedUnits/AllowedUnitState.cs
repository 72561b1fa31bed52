/*
 * Enumerates the eight allowed-units states, from Initializing through InstrumentBusy and Failed
 * to Finish.
 */
namespace PRIRONOR.Calralio.Balance.MarcoPolo.AllowedUnits
{
    public enum AllowedUnitState
    {
        Initializing,
        Ready,
        AwaitingModeSwitch,
        SwitchingMode,
        Updating,
        InstrumentBusy,
        Failed,
        Finish
    }
}
