using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.History
{
    /// <summary>
    /// Represents a history provider component.
    /// </summary>
    public interface IHistoryProvider : IUniqueExtension
    {
        /// <summary>
        /// Gets the available <see cref="HistoryItem"/> objects.
        /// </summary>
        ObservableCollection<IHistoryItem> HistoryItems { get; }

        /// <summary>
        /// Asynchronously reads history items, populating the HistoryItems member.
        /// </summary>
        Task ReadHistoryAsync(CancellationToken cancellationToken);
    }
}
