/*
 * Loads, saves and deletes min-weigh settings and exposes them read-only, both flat and grouped,
 * along with the allowed filters, environments and value releases and the total range definition.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Specification;

namespace PRIRONOR.Calralio.Balance.MinWeigh
{
    public interface IMinWeighSettingsManager
    {
        /// <summary>
        /// Both collections are read-only to callers, so changes go through the save and delete
        /// calls.
        /// </summary>
        ReadOnlyObservableCollection<IMinWeighSettings> MinWeighSettingsCollection { get; }
        ReadOnlyObservableCollection<IMinWeighGroup> MinWeighGroups { get; }

        Task LoadMinWeighSettingsCollectionAsync(CancellationToken cancellationToken);

        /// <summary>
        /// The allowed filters, environments and value releases each come back as a single int, not
        /// as enum values.
        /// </summary>
        Task<int> GetAllowedFiltersAsync(CancellationToken cancellationToken);
        Task<int> GetAllowedEnviromentsAsync(CancellationToken cancellationToken);
        Task<int> GetAllowedValueReleasesAsync(CancellationToken cancellationToken);
        Task<bool> GetIsAutoZeroChangeable(CancellationToken cancellationToken);

        /// <summary>
        /// Takes a profile id and a count instead of entries, and reports success as a bool.
        /// </summary>
        Task<bool> DeleteAllMinWeighDataAsync(ulong toleranceProfileId, int mWCount, CancellationToken cancellationToken);
        Task<bool> SaveMinweighEntryAsync(IMinWeighSettings minweighSettings, CancellationToken cancellationToken);

        Task<ITotalRangeDefinition> GetTotalRangeDefinitionAsync(CancellationToken cancellationToken);
    }
}
