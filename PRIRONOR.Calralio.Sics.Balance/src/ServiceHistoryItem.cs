/*
 * One service record from the balance's history, filled by ServiceHistoryProvider and only
 * readable outside the assembly.
 */
using PRIRONOR.Calralio.Balance.History;
using System;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class ServiceHistoryItem : IServiceHistoryItem
    {
        public string Name { get; internal set; }
        public DateTime Timestamp { get; internal set; }
        /// <summary>
        /// Always true for service records.
        /// </summary>
        public bool HasDetails { get { return true; } }
        public DateTime NextServiceDate { get; internal set; }
        public string ServiceTechnicianName { get; internal set; }
    }
}
