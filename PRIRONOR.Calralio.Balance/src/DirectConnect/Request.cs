/*
 * Immutable record of one served request, holding when it was logged, which service was asked and
 * the resulting status, as added to DirectConnectService.Requests.
 */
using System;

namespace PRIRONOR.Calralio.Balance.DirectConnect
{
    public class Request
    {
        public Request(DateTime dateTime, RequestedService requestedService, RequestStatus status)
        {
            DateTime = dateTime;
            RequestedService = requestedService;
            Status = status;
        }

        public DateTime DateTime { get; }
        public RequestedService RequestedService { get; }
        public RequestStatus Status { get; }
    }
}
