/*
 * Holds one parsed firmware history entry. Its setters are internal, so the values are filled in
 * within this assembly, as the provider's line parser does.
 */
using System;
using PRIRONOR.Calralio.Balance.History;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory
{
    /// <summary>
    ///     Represents a firmware history item implementation.  Implements the <see cref="IFirmwareHistoryItem"/>.
    /// </summary>
    public class FirmwareHistoryItem : IFirmwareHistoryItem
    {
        public string Name { get; internal set; }

        public DateTime Timestamp { get; internal set; }

        public bool HasDetails { get { return true; } }

        public string Version { get; internal set; }

        public string User { get; internal set; }

        /// <summary>
        /// Holds a single space rather than null until a software ID is assigned.
        /// </summary>
        public string SoftwareId { get; internal set; } = " ";
    }
}
