using System;

namespace PRIRONOR.Calralio.History
{
    /// <summary>
    /// Describes a generic history item returned by an <see cref="IHistoryProvider"/> implementation.
    /// </summary>
    public interface IHistoryItem
    {
        /// <summary>
        /// Gets the name of the history item.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the timestamp of the history item.
        /// </summary>
        DateTime Timestamp { get; }

        /// <summary>
        /// Gets a value that indicates if the history item has (device) details associated.
        /// </summary>
        bool HasDetails { get; }
    }
}
