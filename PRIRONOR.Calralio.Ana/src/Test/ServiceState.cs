namespace PRIRONOR.Calralio.Ana.Test
{
    /// <summary>
    /// Steps of the service activity: entering service on the instrument, waiting while the technician
    /// serves it there, fetching its reports and sending them as service events, leaving service.
    /// </summary>
    public enum ServiceState
    {
        None,
        Ready,
        AwaitingService,
        ReadyForService,
        ServiceInProgress,
        AwaitingReports,
        ReportsReceived,
        SendServiceEvents,
        LeaveService,
        ReadyToFinish,
        NotConnected,
        Disconnected,
        Finished,
        Inactive
    }
}
