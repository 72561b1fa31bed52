/*
 * Service date activity states: loading a date, ready, idle and error.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate
{
    public enum ServiceDateActivityState
    {
        LoadDateState,
        ReadyState,
        IdleState,
        ErrorState
    }
}
