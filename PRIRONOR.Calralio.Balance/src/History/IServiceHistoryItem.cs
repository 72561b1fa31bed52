/*
 * A history entry with the next service date and the technician's name.
 */
using System;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.History
{
    public interface IServiceHistoryItem : IHistoryItem
    {
        DateTime NextServiceDate { get; }
        string ServiceTechnicianName { get; }
    }
}
