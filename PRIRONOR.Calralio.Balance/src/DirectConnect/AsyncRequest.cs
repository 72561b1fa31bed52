/*
 * DirectConnect request kinds; None is zero, so an unset field reads None.
 */
namespace PRIRONOR.Calralio.Balance.DirectConnect
{
    public enum AsyncRequest
    {
        None,
        AwaitingStartService,
        StartService,
        Reconnect,
        Cancel,
        Finish
    }
}
