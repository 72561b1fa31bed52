/*
 * Firmware update errors; NoError is zero and NoSerialPorts is the only failure named.
 */
namespace PRIRONOR.Calralio.Balance.FirmwareUpdate
{
    public enum ErrorState
    {
        NoError,
        NoSerialPorts
    }
}
