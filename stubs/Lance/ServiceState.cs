// Stand-in for the maker's ServiceState (PRIRONOR.Lance.Platform.Services): the service state a LARS instrument reports.
namespace PRIRONOR.Lance.Platform.Services
{
    /// <summary>
    /// The instrument's service state. The service activity waits while the state is READY_FOR_SERVICE, then
    /// through the service on the instrument, until REPORTS_AVAILABLE.
    /// </summary>
    public enum ServiceState
    {
        NO_SERVICE,
        READY_FOR_SERVICE,
        SERVICE_IN_PROGRESS,
        REPORTS_AVAILABLE
    }
}
